/*
 * Declares an interface with no members, so implementing it adds no methods.
 */
namespace MainApplication.AppSpecific.UI
{
    public interface WWDCOrderViewInterface
    {
    }
}
