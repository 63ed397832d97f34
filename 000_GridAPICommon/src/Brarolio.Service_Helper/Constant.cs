/*
 * Shared fixed message text for a request whose token is not valid.
 */
namespace Brarolio.Service_Helper
{
    public static class Constant
    {
        public const string UnAuthorized = "Unauthorized request: the token is not valid.";
    }
}
