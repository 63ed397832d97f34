using System;

namespace Brarolio.Helper
{
    public static class ExceptionUtility
    {
        // T names the data type of the reply the caller was building; the exception is logged once.
        public static void HandleCustomApplicationException<T>(CustomApplicationException exception)
        {
            if (!exception.IsHandled)
            {
                LogHelper.LogException(exception);
                exception.IsHandled = true;
            }
        }

        public static void LogException(Exception exception)
        {
            LogHelper.LogException(exception);
        }
    }
}
