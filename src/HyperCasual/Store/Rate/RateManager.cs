/*
 * Decides when to show the rate dialog and acts on its result, keeping a small rate record in
 * encrypted player prefs. Init loads the record once, and every other member reads it, so Init
 * must come first. ShowRateDialog compares the record's state and last-change time with the
 * configured intervals. The dialog then calls back into Rate or Postpone, which update the state,
 * bump the show count, stamp the time and save. Rate sends low scores to a feedback mail and high
 * ones to the store review page.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.Store.Rate
{
	public class RateManager : SettingsObject<RateManager>, IInitializable
    {

       [Space, SerializeField] string titleLabelText = "Like our game?";
        
        [SerializeField] UnityTimeSpan intervalOnPostponed = UnityTimeSpan.CreateFromTotalHours(12f);
        [SerializeField] UnityTimeSpan intervalOnRefused = UnityTimeSpan.OneYear;

        [SerializeField] string rateLabelText = "Rate now";
        [SerializeField] string refuseLabelText = "No, thanks";
        [SerializeField] string postponeLabelText = "Remind me later";

#region On Android Settings

        [Header("Android")] [SerializeField] private string emailAdress = DefaultEmailAdress;
        
#endregion
        
        const string DefaultEmailAdress = "hc+demo@mail.example";
        
        [SerializeField] GameObject rateDialogPrefab;
        [NonSerialized] RateDialog dialog;

      #region iOS Settings
      
        [Header("iOS")]
        [SerializeField] private int appStoreId;
        const int DefaultAppStoreId = 0;
        
        #endregion

        /// <summary>
        /// Stays null until LoadData runs inside Init.
        /// </summary>
        [NonSerialized] RateData data;
        const string RateDataKey = "RateData";
        
        private enum RateState
        {
            Unrated,
            Rated,
            Refusal
        }

        [Serializable]
        private class RateData
        {
            public RateState State;
            public int RateScore;
            public int CountToShow;
            
            /// <summary>
            /// Kept as a string so it serializes with the other fields. The property below converts
            /// it with DateTime.ToString and DateTime.Parse in the invariant culture.
            /// </summary>
            [SerializeField] string changedStateDateTime;
            
            public DateTime ChangedStateDateTime
            {
                get
                {
                    return DateTime.Parse(changedStateDateTime, CultureInfo.InvariantCulture);
                }
                
                set
                {
                    changedStateDateTime = value.ToString(CultureInfo.InvariantCulture);
                }
            }
            
            public RateData()
            {
                // DateTime.MinValue makes any configured interval count as already elapsed, so a
                // fresh record gets the dialog on its first check.
                this.changedStateDateTime = DateTime.MinValue.ToString(CultureInfo.InvariantCulture);
            }
            
            public bool IsAfterFromRateAction(UnityTimeSpan interval)
            {
                // True once at least the interval has passed since the last state change, measured
                // in local time.
                return DateTime.Now - ChangedStateDateTime  >= interval.ToTimeSpan();
            }
        }
        
        public void Init()
        {
            // Repeated calls return early, so the stored record is read only once.
            if (IsInitialized)
            {
                return;
            }

            IsInitialized = true;
            
            LoadData();
        }
        
        public int CountToShow
        {
            get
            {
                return data.CountToShow;
            }
        }

        public int RateScore
        {
            get
            {
                return data.RateScore;
            }
        }

        public bool ShowRateDialog()
        {
            // Rated never shows again. Refusal waits intervalOnRefused and Unrated waits
            // intervalOnPostponed, both measured from the last state change. For example, a player
            // who postponed 10 hours ago under the 12-hour default gets false, and no dialog is
            // created.
            switch(data.State)
            {
                case RateState.Refusal:
                    if (!data.IsAfterFromRateAction(intervalOnRefused))
                        return false;
                    
                    break;
                
                case RateState.Rated:
                    return false;
                
                default:
                    if (!data.IsAfterFromRateAction(intervalOnPostponed))
                        return false;
                    
                    break;
            }
    
            // Reuses the cached dialog while it still exists. A dialog destroyed by Hide compares
            // equal to null in Unity, so a new one is instantiated.
            dialog = GetDialog();
            dialog.Show(titleLabelText);
            
            return true;
        }

        RateDialog GetDialog()
        {
            if (dialog == null)
            {
                var go = GameObject.Instantiate(rateDialogPrefab);
                dialog = go.GetComponent<RateDialog>();
            }

            return dialog;
        }

        public void OpenReviewPage()
        {
            Application.OpenURL($"market://details?id={Application.identifier}");
        }

        public void OpenMailer(string subject, string body)
        {
            Application.OpenURL($"mailto:{emailAdress}?subject={Uri.EscapeDataString(subject)}&body={Uri.EscapeDataString(body)}");
        }

        public void Rate(int score)
        {
            // The state is saved before any URL is opened.
            SetState(RateState.Rated, score);
            
            // Scores 1–3 open the feedback mail, and scores 4 and 5 open the review page.
            if(score < 4)
            {
                var subject = $"{Application.productName}({Application.version}) Feedback";
                var body = "Please tell us what you didn't like: ";
                OpenMailer(subject, body);
            }
            else
            {
                OpenReviewPage();
            }
        }

        public void Postpone()
        {
            // Keeps the dialog eligible but restarts the postponed interval from now and stores a
            // score of 0.
            SetState(RateState.Unrated);
        }
        
        void SetState(RateState state, int score = 0)
        {
            data.State = state;
            data.RateScore = score;
            // Counts every state change, postponements included, so CountToShow is the number of
            // recorded answers.
            data.CountToShow++;
			data.ChangedStateDateTime = System.DateTime.Now;
            
            SaveData();
        }

        void _RequestReview()
        {
        }

        /// <summary>
        /// Reports the configuration as invalid, and logs which setting is at fault, while either
        /// the App Store id or the mail address still equals its built-in default.
        /// </summary>
        public bool IsValid()
        {
            if (appStoreId == DefaultAppStoreId)
            {
                Debug.LogError("You must set a vaild App ID in AppStore.");
                return false;
            }

            if (emailAdress == DefaultEmailAdress)
            {
                Debug.LogError("You must set a vaild Email Adress.");
                return false;
            }

            return true;
        }

        #region Data Operation

        void LoadData()
        {
            data = IOUtility.PlayerPrefs.LoadEncryptedObject<RateData>(RateDataKey);
            
            // When no stored record exists, as on first run, the manager starts from a fresh one.
            if(data == null)
            {
                data = new RateData();
            }
        }
        
        void SaveData()
        {
            IOUtility.PlayerPrefs.SaveEncryptedObject(RateDataKey, data);
        }

        [ContextMenu("Reset UserData")]
        public void ResetData()
        {
            // Clears both the stored key and the in-memory record, so the next check behaves like
            // a first run.
            IOUtility.PlayerPrefs.DeleteEncryptedKey(RateDataKey);
            data = new RateData();
        }
        
        #endregion
		
	}
}
