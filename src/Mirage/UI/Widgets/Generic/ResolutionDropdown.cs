/*
 * Lists the screen resolutions Unity reports in a dropdown and switches to the one the player
 * picks through ResolutionService, keeping the current fullscreen state. The list is rebuilt on
 * each window show. Sizes below the minimum width or height are dropped, and each width and height
 * pair appears once. filteredResolutions keeps the same order as the options, so a picked index
 * maps straight to a resolution, and currentLabel mirrors the selected option's text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Multiplayer;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ResolutionDropdown : MonoBehaviour, IOnWindowInitialized, IOnWindowShow, IOnBackButtonPressed
    {
        [SerializeField]
        private TMP_Dropdown dropdown;

        [SerializeField]
        private TextMeshProUGUI currentLabel;

        private ServiceReference<UserDataService> userDataService;

        private ServiceReference<ResolutionService> resolutionService;
        
        /// <summary>
        /// Resolutions narrower or shorter than these minimums are left out of the list.
        /// </summary>
        [SerializeField]
        private int minimumResolutionWidth = 800;

        [SerializeField]
        private int minimumResolutionHeight = 600;

        /// <summary>
        /// Runs parallel to the dropdown options, so entry i of the dropdown is element i here; it
        /// stays empty until the window is first shown.
        /// </summary>
        private List<Resolution> filteredResolutions = new List<Resolution>();
        
        public void Start()
        {
            dropdown.onValueChanged.AddListener(OnResolutionPicked);
        }

        private void OnDestroy()
        {
            dropdown.onValueChanged.RemoveAllListeners();
        }

        private string GetResolutionText(Resolution resolution)
        {
            return resolution.width + " x " + resolution.height;
        }

        public void OnWindowInitialized(Window window)
        {
        }

        /// <summary>
        /// Compares only width and height against the current screen size, so refresh rate plays no
        /// part.
        /// </summary>
        public static bool IsCurrentResolution(Resolution resolution)
        {
            return resolution.width == Screen.width && resolution.height == Screen.height;
        }

        public void OnWindowShow()
        {
            dropdown.Hide();
            dropdown.ClearOptions();
            
            filteredResolutions.Clear();

            var distinctResolutions = new HashSet<string>();

            // Check for duplicate resolutions with the same width and height.
            for (int i = 0; i < Screen.resolutions.Length; i++)
            {
                var resolution = Screen.resolutions[i];

                if (resolution.width < minimumResolutionWidth || resolution.height < minimumResolutionHeight)
                {
                    continue;
                }

                // Example: 1920x1080 listed at two refresh rates produces the key "1920:1080"
                // twice, and only the first one seen is kept.
                var resolutionString = resolution.width + ":" + resolution.height;

                if (distinctResolutions.Contains(resolutionString))
                {
                    continue;
                }
                
                distinctResolutions.Add(resolutionString);
                filteredResolutions.Add(resolution);

            }

            dropdown.options.Clear();
            
            for (int i = 0; i < filteredResolutions.Count; i++)
            {
                var resolution = filteredResolutions[i];

                dropdown.options.Add(new TMP_Dropdown.OptionData(GetResolutionText(resolution)));
                
                // If no listed size matches the screen size, no entry is selected by this loop.
                if (IsCurrentResolution(resolution))
                {
                    dropdown.value = i;
                }
            }
            
            UpdateDisplayedValue();
        }

        private void UpdateDisplayedValue()
        {
            if (dropdown.options.Count == 0)
            {
                return;
            }

            currentLabel.text = dropdown.options[dropdown.value].text;
        }

        private void OnResolutionPicked(int index)
        {
            // Works because the options were added in filteredResolutions order, so the dropdown
            // index is also the list index.
            var resolution = filteredResolutions[index];
            
            resolutionService.Reference.ChangeResolutionTo(resolution.width, resolution.height, Screen.fullScreen);
            
            // The dropdown already holds the picked index as its value, so the label shows the
            // chosen size.
            UpdateDisplayedValue();
        }

        public void OnBackButtonPressed()
        {
            dropdown.Hide();
        }
    }
}
