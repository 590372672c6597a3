namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// an effect slot of the THR TM panel
    /// </summary>
    public class KnobGraphSlotEditorTM : KnobGraphSlotEditor
    {
        public KnobGraphSlotEditorTM()
        {
            setColors("#E6E6E6");
        }
    }
}
