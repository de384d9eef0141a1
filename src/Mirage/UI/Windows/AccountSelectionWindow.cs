/*
 * Lets the player pick one account from a list and returns the choice as a promise. Show fetches
 * the window from the window service. Display builds one visualizer per account, each of whose
 * select click resolves the same promise. It then opens the window and closes it once that promise
 * resolves or fails.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Account;
using Pelsara.Mirage.UI.Visualizers;
using Promises;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    public class AccountSelectionWindow : Window
    {
        [SerializeField] private LayoutGroup layoutGroup;
        [SerializeField] private GameObject accountVisualizer;

        private List<AccountVisualizer> visualizers;

        public static IPromise<IAccountData> Show(List<IAccountData> accountData)
        {
            var windowService = Service<IWindowService>.Instance;
            var window = windowService.GetWindow<AccountSelectionWindow>();

            return window.Display(accountData);
        }

        public IPromise<IAccountData> Display(List<IAccountData> accountData)
        {
            Promise<IAccountData> promise = new Promise<IAccountData>();

            // One shared callback serves every visualizer, so the clicked account is what Resolve
            // receives.
            Action<IAccountData> callback = (account) => { promise.Resolve(account); };

            visualizers = layoutGroup.Populate<IAccountData, AccountVisualizer>(accountData, accountVisualizer, (v) =>
            {
                v.OnSelectClicked += callback;
            }, true);

            Open();

            return promise.Then((_) =>
            {
                Close();
            }).Catch((_) =>
            {
                Close();
            });
        }
    }
}
