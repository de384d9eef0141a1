/*
 * Defines one lore entry, made of a card ID, a tip text and an on-screen duration set in the
 * inspector, plus static accessors for the shared set and for thirteen named entries. Each
 * accessor looks up its target once through EnumRegistry by a fixed key and caches it in a static
 * field, so later reads skip the lookup. A named accessor returns null while the set cannot be
 * found. Because its cache then stays null, it tries again on the next read.
 */
using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.UI
{
	public class CardLoreDataItem : EnumItem
	{
		#region Inspector Fields
		/// <summary>
		/// Read-only properties expose the serialized fields, so runtime code cannot change the
		/// asset's values through this type.
		/// </summary>
		[SerializeField]
		string cardID;
		public string CardID { get { return cardID; } }

		[SerializeField]
		string tip;
		public string Tip { get { return tip; } }

		/// <summary>
		/// The serialized default of 20 applies until the inspector sets another value.
		/// </summary>
		[SerializeField]
		float screenTime = 20;
		public float ScreenTime { get { return screenTime; } }
		#endregion Inspector Fields

		#region Instance Handling
		private static CardLoreData values;
		/// <summary>
		/// The set is loaded on first read and then cached; the hard cast throws if the key
		/// resolves to an asset of another type. A null result is not cached, so each read repeats
		/// the lookup until it succeeds.
		/// </summary>
		public static CardLoreData Values
		{
			get
			{
				if (values == null)
				{
					values = (CardLoreData)EnumRegistry.GetEnum("e494c8cb7de5d4b4eb5d1e98c3923521");
				}
				return values;
			}
		}

		private static CardLoreDataItem ladyRimeLore;
		/// <summary>
		/// Every entry below uses the same lazy pattern. The Values != null guard turns a missing
		/// set into a null result instead of a call on null, and the fetched item stays cached in
		/// its static field.
		/// </summary>
		public static CardLoreDataItem LadyRimeLore
		{ get { if (ladyRimeLore == null && Values != null) { ladyRimeLore = (CardLoreDataItem)Values.GetEnumItem("2e235d775599566429570a8555d113ff"); } return ladyRimeLore; } }

		private static CardLoreDataItem olfTheHammerLore;
		public static CardLoreDataItem OlfTheHammerLore
		{ get { if (olfTheHammerLore == null && Values != null) { olfTheHammerLore = (CardLoreDataItem)Values.GetEnumItem("eb974279aac2caf47828f5b0d8dfb4be"); } return olfTheHammerLore; } }

		private static CardLoreDataItem queenOfHerdsLore;
		public static CardLoreDataItem QueenOfHerdsLore
		{ get { if (queenOfHerdsLore == null && Values != null) { queenOfHerdsLore = (CardLoreDataItem)Values.GetEnumItem("6a2c4359483fbd24f8d9c54bfe0e39c2"); } return queenOfHerdsLore; } }

		private static CardLoreDataItem counselorAhmiLore;
		public static CardLoreDataItem CounselorAhmiLore
		{ get { if (counselorAhmiLore == null && Values != null) { counselorAhmiLore = (CardLoreDataItem)Values.GetEnumItem("a60b2350a9f01d044ae2a63be4e94fbf"); } return counselorAhmiLore; } }

		private static CardLoreDataItem doctorMiaLore;
		public static CardLoreDataItem DoctorMiaLore
		{ get { if (doctorMiaLore == null && Values != null) { doctorMiaLore = (CardLoreDataItem)Values.GetEnumItem("ce45995909e27f642af7d595def61fc6"); } return doctorMiaLore; } }

		private static CardLoreDataItem projectPh03NixLore;
		public static CardLoreDataItem ProjectPh03NixLore
		{ get { if (projectPh03NixLore == null && Values != null) { projectPh03NixLore = (CardLoreDataItem)Values.GetEnumItem("1365b2627def5614ba797a1f90a6435c"); } return projectPh03NixLore; } }

		private static CardLoreDataItem todeTheElevatedLore;
		public static CardLoreDataItem TodeTheElevatedLore
		{ get { if (todeTheElevatedLore == null && Values != null) { todeTheElevatedLore = (CardLoreDataItem)Values.GetEnumItem("fe94faa05b75a3746bba41d8be351cf1"); } return todeTheElevatedLore; } }

		private static CardLoreDataItem highPriestessKlaxiLore;
		public static CardLoreDataItem HighPriestessKlaxiLore
		{ get { if (highPriestessKlaxiLore == null && Values != null) { highPriestessKlaxiLore = (CardLoreDataItem)Values.GetEnumItem("50faabf1aace4e64e9a35a2b07241539"); } return highPriestessKlaxiLore; } }

		private static CardLoreDataItem collectorMirzLore;
		public static CardLoreDataItem CollectorMirzLore
		{ get { if (collectorMirzLore == null && Values != null) { collectorMirzLore = (CardLoreDataItem)Values.GetEnumItem("e46576e69ef64a04fab3a51a17a80944"); } return collectorMirzLore; } }

		private static CardLoreDataItem sirenOfTheSeasLore;
		public static CardLoreDataItem SirenOfTheSeasLore
		{ get { if (sirenOfTheSeasLore == null && Values != null) { sirenOfTheSeasLore = (CardLoreDataItem)Values.GetEnumItem("a2f8297e2aa35414f974647972d62449"); } return sirenOfTheSeasLore; } }

		private static CardLoreDataItem tegorTheVengefulLore;
		public static CardLoreDataItem TegorTheVengefulLore
		{ get { if (tegorTheVengefulLore == null && Values != null) { tegorTheVengefulLore = (CardLoreDataItem)Values.GetEnumItem("e0a829192c996b148ae8ff8b4c9fc723"); } return tegorTheVengefulLore; } }

		private static CardLoreDataItem archdruidEarynLore;
		public static CardLoreDataItem ArchdruidEarynLore
		{ get { if (archdruidEarynLore == null && Values != null) { archdruidEarynLore = (CardLoreDataItem)Values.GetEnumItem("29b187a7d9dd41345b1dfc35326d6572"); } return archdruidEarynLore; } }

		private static CardLoreDataItem ubassTheHunterLore;
		public static CardLoreDataItem UbassTheHunterLore
		{ get { if (ubassTheHunterLore == null && Values != null) { ubassTheHunterLore = (CardLoreDataItem)Values.GetEnumItem("27dad6f48f7ede246ad63ca7001d00ba"); } return ubassTheHunterLore; } }
		#endregion Instance Handling
	}
}
