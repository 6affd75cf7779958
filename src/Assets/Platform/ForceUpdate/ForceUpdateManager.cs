/*
 * Decides from web responses whether the app must be updated, and prompts the user. CheckForUpdate
 * looks for a Force-Update header; the first time it sees one, it fetches update info from
 * ApplicationService and shows a prompt, which is mandatory unless the STATUS line carries 200.
 * Optional prompts are held back by a cooldown stored in PlayerPrefs as a seconds timestamp. Once
 * any response has carried the header, CheckForUpdate keeps returning true.
 */
using Assets.Platform.Common;
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.Core;
using Facebook.Unity;
using System;
using UnityEngine;

namespace Assets.Platform.ForceUpdate
{
    public class ForceUpdateManager : Singleton<ForceUpdateManager>
    {
        private const string NextForceUpdateSuggestion = "next_force_update_suggestion";

        private UpdateInfoViewModel updateInfo;
        /// <summary>
        /// Set when the update info request goes out; from then on CheckForUpdate no longer
        /// inspects headers, so the info is fetched at most once.
        /// </summary>
        private bool isCheckRequestSent;

        /// <summary>
        /// Sticky: once true, it stays true for the life of this object.
        /// </summary>
        private bool isNeedForceUpdate;

        public ForceUpdateManager()
        {
            
        }

        public bool CheckForUpdate(WWW request)
        {
            if (!isCheckRequestSent && request.responseHeaders != null)
            {
                if (request.responseHeaders.ContainsKey("Force-Update"))
                {
                    // A missing STATUS header leaves the code at 0, which is not 200 and so makes
                    // the prompt mandatory.
                    int code = 0;
                    if (request.responseHeaders.ContainsKey("STATUS"))
                    {
                        code = parseResponseCode(request.responseHeaders["STATUS"]);
                    }

                    if (updateInfo == null)
                    {
                        isCheckRequestSent = true;
						Singleton<ApplicationService>.Instance.CheckForUpdates(info =>
						{
							updateInfo = info;
							SuggestUpdate(code != 200);
							
						});
                    }
                    else
                    {
                        SuggestUpdate(code != 200);
                    }

                    isNeedForceUpdate = true;
                }
            }


            return isNeedForceUpdate;
        }

        private bool IsSuggestionToUpdateAvailable
        {
            get
            {
                // A missing key reads as 0, so the first optional prompt is allowed.
                var nextUpdateSeconds = PlayerPrefs.GetFloat(NextForceUpdateSuggestion, 0f);
                var nowSeconds = Utilities.TotalSeconds(DateTime.UtcNow);
                Debug.Log(("nextUpdateSeconds = " + nextUpdateSeconds + " nowSeconds=" + nowSeconds).ToColorWhite());
                return nowSeconds > nextUpdateSeconds;
            }
        }

        /// <summary>
        /// A mandatory prompt is an alert whose only button opens the update URL and then shows the
        /// alert again, so the user cannot leave it; it ignores the cooldown. An optional prompt
        /// appears only once the cooldown has passed and offers update or close.
        /// </summary>
        private void SuggestUpdate(bool isMandatory)
        {
            if (isMandatory)
            {
                SystemPopup.Alert(updateInfo.Title,
                                                     updateInfo.Description,
                                                     updateInfo.UpdateBottonText,
                                                                        () =>
                                                                        {
                                                                            PressYes();
                                                                            SuggestUpdate(true);
                                                                        });
            }
            else if (IsSuggestionToUpdateAvailable)
            {
                SystemPopup.Dialog(updateInfo.Title,
                                                    updateInfo.Description,
                                                    updateInfo.UpdateBottonText,
                                                    updateInfo.CloseButtonText,
                                                    PressYes,
                                                    PressNo);

                // Stores the next allowed time: a one-hour cooldown (3600 s) at now = 1,000,000 s
                // stores 1,003,600, and optional prompts before then are skipped.
                PlayerPrefs.SetFloat(NextForceUpdateSuggestion, (float)updateInfo.CooldownPeriod.TotalSeconds + Utilities.TotalSeconds(DateTime.UtcNow));
            }
        }

        private void PressYes()
        {
            Application.OpenURL(updateInfo.UpdateUrl);
        }

        private void PressNo()
        {
            Debug.Log("[ForceUpdateManager] Update suggestion ignored...");
        }

        /// <summary>
        /// Reads the numeric code from an HTTP status line: "HTTP/1.1 426 Upgrade Required" splits
        /// into three or more words and yields 426. Fewer than three words, or a second word that
        /// is not a number, yields 0.
        /// </summary>
        private int parseResponseCode(string statusLine)
        {
            var code = 0;
            var words = statusLine.Split(' ');

            if (words.Length < 3)
            {
                Debug.LogError("invalid response status: " + statusLine);
                return code;
            }

            if (!int.TryParse(words[1], out code))
            {
                Debug.LogError("invalid response code: " + words[1]);
            }

            return code;
        }
    }
}
