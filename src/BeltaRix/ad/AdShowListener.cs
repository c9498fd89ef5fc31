/*
 * Callbacks of an ad show, each with the ad's code id: shown, clicked, completed, closed (a rewarded
 * video watched to its end), dismissed, and an error that also carries a message. Unset callbacks
 * stay null.
 */
namespace BeltaRix.ad
{
    public class AdShowListener
    {
        public TTListenerParams1 onAdShowListener;
        public TTListenerParams1 onAdClickedListener;
        public TTListenerParams1 onCompleteListener;
        public TTListenerParams1 onCloseListener;
        public TTListenerParams1 onDissmissListener;
        public TTListenerParams2 onErrorListener;
    }
}
