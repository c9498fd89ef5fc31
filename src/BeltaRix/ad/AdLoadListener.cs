/*
 * Callbacks of an ad load: success with the ad's code id, or an error with the code id and a
 * message. Unset callbacks stay null.
 */
namespace BeltaRix.ad
{
    public class AdLoadListener
    {
        public TTListenerParams1 onSuccessListener;
        public TTListenerParams2 onErrorListener;
    }
}
