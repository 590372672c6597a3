namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// the knob of the THR Acoustic panel
    /// </summary>
    public class KnobViewAcoustic : KnobView
    {
        public KnobViewAcoustic()
        {
            setColors("#5C3F26", "#F5BC86");
        }
    }
}
