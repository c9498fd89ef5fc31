/*
 * Contract for one ad wrapper: preload, show, hide, and query its loading state.
 */
using UnityEngine;

namespace BeltaRix.duad
{
    public interface DuAdWrapper
    {
        bool canShowAd();

        void preload();

        void show();

        void hide();

        bool adIsLoading();
    }
}
