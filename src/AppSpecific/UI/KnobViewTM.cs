namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// the knob of the THR TM panel
    /// </summary>
    public class KnobViewTM : KnobView
    {
        public KnobViewTM()
        {
            setColors("#1E1E1E", "#E6E6E6");
        }
    }
}
