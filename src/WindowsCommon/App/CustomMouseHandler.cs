namespace MainApplication.WindowsCommon.App
{
    /// <summary>
    /// the app-wide answer to whether the SAM views should ignore a mouse event
    /// </summary>
    public class CustomMouseHandler
    {
        public static CustomMouseHandler Instance { get; } = new CustomMouseHandler();

        private CustomMouseHandler()
        {
        }

        // nothing in THR Remote takes the mouse away from the SAM views, so every mouse event is processed
        public bool ignoreMouseDownEvents()
        {
            return false;
        }

        public bool ignoreMouseMoveEvents()
        {
            return false;
        }

        public bool ignoreMouseUpEvents()
        {
            return false;
        }
    }
}
