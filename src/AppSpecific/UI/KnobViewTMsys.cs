namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// the knob of the THR TM's output (master volume) panel
    /// </summary>
    public class KnobViewTMsys : KnobView
    {
        public KnobViewTMsys()
        {
            setColors("#3A3A3B", "#9C9C9D");
        }
    }
}
