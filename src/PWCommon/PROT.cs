/*
 * Defines three internal categories: INFO, ERROR and TRACE.
 */
namespace PWCommon
{
     internal enum PROT
    {
        INFO,
        ERROR,
        TRACE
    }
}
