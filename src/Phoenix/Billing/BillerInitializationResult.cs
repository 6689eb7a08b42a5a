/*
 * Outcomes a Biller passes through OnInitialized once store setup ends.
 */
namespace Phoenix.Billing
{
    public enum BillerInitializationResult
    {
        Success,
        SuccessWithErrors,
        CriticalError
    }
}
