/*
 * Relays bonus claims. OnReceiveBonus invokes every handler subscribed to onReceiveBonusEvent and
 * does nothing when there are none.
 */
using HyperCasual;
using HyperCasual.User;
using UnityEngine;
using UnityEngine.Serialization;

namespace BeltaRix.tournament
{
    public class TournamentManager : SingletonMonoBehaviour<TournamentManager>
    {
        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the old field name.
        /// </summary>
        [FormerlySerializedAs("onReceiveBonus")] public System.Action onReceiveBonusEvent;
        public void OnReceiveBonus()
        {
            onReceiveBonusEvent?.Invoke();
        }
    }
}
