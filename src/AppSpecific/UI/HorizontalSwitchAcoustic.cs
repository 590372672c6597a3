namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// the off/on switch of the THR Acoustic panel
    /// </summary>
    public class HorizontalSwitchAcoustic : HorizontalSwitch
    {
        public HorizontalSwitchAcoustic()
        {
            setColors("#5C3F26", "#F4BB88", "#F5BC86");
        }
    }
}
