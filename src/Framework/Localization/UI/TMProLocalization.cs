/*
 * Fills the TextMeshProUGUI on the same object with a localized string and redraws it whenever the
 * localization service raises its language change event. The string comes from the serialized key,
 * or from a LocalizationKey set through Key, and can be upper-cased. It is then formatted with
 * parameters pulled from a caller-supplied delegate on every refresh. LocalizeText is the single
 * refresh path: Start, the Key setter, SetParametersHandler, the language event and the optional
 * per-frame routine all go through it.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using TMPro;
using UnityEngine;

namespace Pelsara.Framework.Localization.UI
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TMProLocalization : MonoBehaviour
    {
        [SerializeField]
        private string key;

        [SerializeField]
        private bool updateInEditor = true;

        [SerializeField]
        private bool upperCase;

        [SerializeField]
        private bool useLanguageAlignment;

        private ServiceReference<ILocalizationService> localizationService = new ServiceReference<ILocalizationService>();
        private bool didInitialTextUpdate;
        private TextMeshProUGUI text;
        /// <summary>
        /// Only UpdateParameters assigns this, from the handler, so without a handler it keeps
        /// whatever value it last held.
        /// </summary>
        private string[] parameters;
        /// <summary>
        /// When set, this key takes priority over the serialized key in both Key and LocalizeText.
        /// </summary>
        private LocalizationKey? extendedLocalizationKey;
        private bool updatingContinuously;
        private Routine updateContinuouslyRoutine;
        private GetParameters getParametersHandler;
        
        public delegate string[] GetParameters();
        
        /// <summary>
        /// Looks the component up on first use and caches it; RequireComponent keeps it present on
        /// the object.
        /// </summary>
        private TextMeshProUGUI Text
        {
            get
            {
                if (this.text == null)
                {
                    this.text = GetComponent<TextMeshProUGUI>();
                }

                return this.text;
            }
        }

        public LocalizationKey Key
        {
            get
            {
                if (this.extendedLocalizationKey.HasValue)
                {
                    return this.extendedLocalizationKey.Value;
                }
                else
                {
                    return new LocalizationKey(this.key);
                }
            }

            // Assigning a key makes it the source from then on and refreshes at once, but only if
            // the service reference is already available; otherwise the text first updates in
            // Start.
            set
            {
                this.extendedLocalizationKey = value;

                if (this.localizationService.Reference != null)
                {
                    this.LocalizeText(this.localizationService.Reference);
                }
            }
        }

        /// <summary>
        /// Starts or stops a routine that relocalizes every frame. The early return keeps a second
        /// start from replacing a running routine, and keeps a stop without a start from calling
        /// Stop on an unassigned routine.
        /// </summary>
        public void SetUpdateContinuously(bool updateContinuously)
        {
            if (this.updatingContinuously == updateContinuously)
            {
                return;
            }

            if (updateContinuously)
            {
                this.updateContinuouslyRoutine = Routine.Start(this.UpdateContinuouslyRoutine());
            }
            else
            {
                this.updateContinuouslyRoutine.Stop();
            }

            this.updatingContinuously = updateContinuously;
        }

        /// <summary>
        /// Subscribes to language changes, then does the first refresh unless one is already
        /// flagged as done.
        /// </summary>
        private void Start()
        {
            this.localizationService.Reference.OnLanguageChangeEvent += this.LocalizeText;

            if (!this.didInitialTextUpdate)
            {
                this.LocalizeText(localizationService.Reference);
            }
        }

        private System.Collections.IEnumerator UpdateContinuouslyRoutine()
        {
            while (true)
            {
                this.LocalizeText(this.localizationService.Reference);
                // Yielding null resumes the loop on the next frame, so the text is rebuilt every
                // frame with fresh handler parameters.
                yield return null;
            }
        }

        private void LocalizeText(ILocalizationService localizationService)
        {
            string localizedString = null;

            if (this.extendedLocalizationKey.HasValue)
            {
                localizedString = this.extendedLocalizationKey.Value.Localize(localizationService);
            }
            else
            {
                // A null or empty serialized key skips the lookup, and a null lookup result
                // becomes an empty string, so this branch always hands a non-null string to the
                // steps below.
                if (!string.IsNullOrEmpty(this.key))
                {
                    localizedString = localizationService.GetString(this.key);
                }
                
                if (localizedString == null)
                {
                    localizedString = string.Empty;
                }
            }

            // Upper-casing runs before formatting, so parameter values keep their own case: "{0}
            // wins" becomes "{0} WINS", then "3 WINS" with the parameter "3".
            if (this.upperCase)
            {
                localizedString = localizedString.ToUpper();
            }

            this.UpdateParameters();
            
            // Outside debug builds, a string that still expects a {0} argument but has no
            // parameters is blanked rather than showing the raw placeholder; debug builds leave it
            // visible.
            if (!Debug.isDebugBuild && localizedString.Contains("{0}") && (this.parameters == null || this.parameters.Length == 0))
            {
                localizedString = string.Empty;
            }
            else if (this.parameters != null && this.parameters.Length > 0)
            {
                string toFormat = localizedString;
                // A format string that asks for more values than given, such as {2} with only two
                // parameters, throws FormatException and falls back to the unformatted string.
                try
                {
                    localizedString = string.Format(toFormat, this.parameters);
                }
                catch (System.FormatException)
                {
                    localizedString = toFormat;
                }
            }

            UpdateAlignment();
            
            this.Text.text = localizedString;
        }
        
        private void UpdateParameters()
        {
            if (this.getParametersHandler != null)
            {
                this.parameters = this.getParametersHandler.Invoke();
            }
        }

        /// <summary>
        /// Acts only when useLanguageAlignment is set. A right-to-left culture switches the text to
        /// TopRight, and any other culture leaves the current alignment untouched.
        /// </summary>
        private void UpdateAlignment()
        {
            if (!this.useLanguageAlignment)
            {
                return;
            }

            if (this.localizationService.Reference.GetCultureInfo() != null && this.localizationService.Reference.GetCultureInfo().TextInfo.IsRightToLeft)
            {
                this.Text.alignment = TextAlignmentOptions.TopRight;
            }
        }

        /// <summary>
        /// Stops the per-frame routine through SetUpdateContinuously so its guard decides whether
        /// Stop is needed, then unsubscribes from the language event if the service is still
        /// reachable.
        /// </summary>
        private void OnDestroy()
        {
            this.SetUpdateContinuously(false);

            if (this.localizationService.Reference != null)
            {
                this.localizationService.Reference.OnLanguageChangeEvent -= this.LocalizeText;
            }
        }

        /// <summary>
        /// Refreshes immediately so the new handler's values show at once; the handler is called
        /// again on every later refresh.
        /// </summary>
        public void SetParametersHandler(GetParameters parameterDelegate)
        {
            this.getParametersHandler = parameterDelegate;
            this.LocalizeText(this.localizationService.Reference);
        }
    }
}
