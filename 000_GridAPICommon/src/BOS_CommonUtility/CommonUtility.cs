using Brarolio.Service_DataAccessLayer;

namespace BOS_CommonUtility
{
    // The business layer's static name for CommonDataAccessLayer.IsTokenValid.
    public static class CommonUtility
    {
        public static bool IsTokenValid(string tokenID)
        {
            return new CommonDataAccessLayer().IsTokenValid(tokenID);
        }
    }
}
