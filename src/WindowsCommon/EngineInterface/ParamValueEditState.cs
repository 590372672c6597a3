/*
 * Three edit states passed to containers through setEditState; THRSystemDialog ignores them.
 */
namespace WindowsCommon.EngineInterface
{
    public enum ParamValueEditState
    {
        underEngineControl,
        underUIControl,
        interactingWithDevice
    }
}
