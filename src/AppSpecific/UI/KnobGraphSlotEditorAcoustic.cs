namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// an effect slot of the THR Acoustic panel
    /// </summary>
    public class KnobGraphSlotEditorAcoustic : KnobGraphSlotEditor
    {
        public KnobGraphSlotEditorAcoustic()
        {
            setColors("#F5BC86");
        }

        protected override HorizontalSwitch createSwitchView()
        {
            return new HorizontalSwitchAcoustic();
        }
    }
}
