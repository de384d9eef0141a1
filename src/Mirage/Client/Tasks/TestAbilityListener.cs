/*
 * Asks for the trigger to be shown but leaves OnResultActivated empty, so it neither animates
 * anything nor invokes onFinished.
 */
using Pelsara.Framework.Audio;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using System;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class TestAbilityListener : GenericEffectListener {

		public TestAbilityListener() {}
		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished) {

		}
	}
}
