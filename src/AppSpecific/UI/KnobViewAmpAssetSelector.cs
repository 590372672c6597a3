namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// the stepped amp model knob of the amp selectors
    /// </summary>
    public class KnobViewAmpAssetSelector : KnobView
    {
        public KnobViewAmpAssetSelector()
        {
            setColors("#151515", "#F8E3C7");
        }
    }
}
