/*
 * Contract for a purchase button that can refresh itself and turn its interactivity on or off.
 */
namespace HyperCasual.Store.Purchase
{
    public interface IPurchaseButton
    {
        void UpdateButton ();

        void EnableButton ( bool enable );
    }
}
