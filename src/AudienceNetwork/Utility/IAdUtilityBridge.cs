/*
 * Screen metrics a bridge supplies to AdUtility: the device size in screen coordinates, the size
 * in view coordinates, the factor between the two, and a Prepare step.
 */
namespace AudienceNetwork.Utility
{
    internal interface IAdUtilityBridge
    {
        double DeviceWidth();

        double DeviceHeight();

        double Width();

        double Height();

        double Convert(double deviceSize);

        void Prepare();
    }
}
