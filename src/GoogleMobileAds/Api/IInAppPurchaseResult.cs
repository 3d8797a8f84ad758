/*
 * A finished in-app purchase: its product id and a call that completes it.
 */
namespace GoogleMobileAds.Api
{
    public interface IInAppPurchaseResult
    {
        void FinishPurchase();
        
        string ProductId { get; }
    }
}
