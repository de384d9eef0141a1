/*
 * Defines an enum asset of emote visuals and the item type it holds, each item carrying a kingdom,
 * a preview sprite, an array of animation sprites and a state name. The static Values accessor
 * fetches the enum from EnumRegistry by a fixed key. Every named static property asks that enum
 * for one item by its own fixed key and caches the result in a matching static field. These
 * lookups happen on first read, not at load time. OnEnable makes the first animation asset and the
 * preview share one reference when both point to the same registry entry.
 */
using Pelsara.Framework.Enums;
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Mirage.Configs.Decks;
using TMPro;
using UnityEngine;
using UnityEngine.AI;

namespace Pelsara.Mirage.Graphics.EmoteVisualization
{
    /// <summary>
    /// Declares no members; GetEnumItem, used by the properties below, returns EmoteVisualsDataItem
    /// because of the type argument given to Enum.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/Emote Visuals Data", fileName = "EmoteVisualsData")]
    public class EmoteVisualsData : Enum<EmoteVisualsDataItem>
    {
    }

    /// <summary>
    /// Kingdom and PreviewSprite can be reassigned from code, while AnimationAssets and StateName
    /// expose their serialized values read-only.
    /// </summary>
    public class EmoteVisualsDataItem : EnumItem
    {
        [SerializeField]
        private Kingdom kingdom;
        [SerializeField]
        private ResourceSprite previewSprite;
        /// <summary>
        /// Frame sprites; OnEnable may swap element 0 for previewSprite.
        /// </summary>
        [SerializeField]
        private ResourceSprite[] animationAssets;
        [SerializeField]
        private string stateName;

        /// <summary>
        /// Holds the enum once Values has fetched it; shared by every item and every property
        /// below.
        /// </summary>
        private static EmoteVisualsData values;
        
        /// <summary>
        /// One cache per static property, named after it. Each starts null and is written only by
        /// its own getter, and only when the lookup returns an item. Nothing in this class clears
        /// it again.
        /// </summary>
        private static EmoteVisualsDataItem iCsrp;
        private static EmoteVisualsDataItem tStnk;
        private static EmoteVisualsDataItem sWwav;
        private static EmoteVisualsDataItem iCshk;
        private static EmoteVisualsDataItem tSang;
        private static EmoteVisualsDataItem tSsad;
        private static EmoteVisualsDataItem iCsad;
        private static EmoteVisualsDataItem wPtnk;
        private static EmoteVisualsDataItem iCtrl;
        private static EmoteVisualsDataItem tSemb;
        private static EmoteVisualsDataItem sWhpy;
        private static EmoteVisualsDataItem iCtnk;
        private static EmoteVisualsDataItem wPtrl;
        private static EmoteVisualsDataItem wPtmb;
        private static EmoteVisualsDataItem tSsrp;
        private static EmoteVisualsDataItem iCwav;
        private static EmoteVisualsDataItem sWtnk;
        private static EmoteVisualsDataItem sWshk;
        private static EmoteVisualsDataItem sWtrl;
        private static EmoteVisualsDataItem wPsad;
        private static EmoteVisualsDataItem iChpy;
        private static EmoteVisualsDataItem sWsrp;
        private static EmoteVisualsDataItem sWsad;
        private static EmoteVisualsDataItem sWclp;
        private static EmoteVisualsDataItem sWtmb;
        private static EmoteVisualsDataItem sWemb;
        private static EmoteVisualsDataItem tShpy;
        private static EmoteVisualsDataItem tSshk;
        private static EmoteVisualsDataItem wPemb;
        private static EmoteVisualsDataItem iCemb;
        private static EmoteVisualsDataItem iCsly;
        private static EmoteVisualsDataItem wPhpy;
        private static EmoteVisualsDataItem tSwav;
        private static EmoteVisualsDataItem iCtmb;
        private static EmoteVisualsDataItem wPsrp;
        private static EmoteVisualsDataItem wPang;
        private static EmoteVisualsDataItem tStmb;
        private static EmoteVisualsDataItem sWang;
        private static EmoteVisualsDataItem sWsly;
        private static EmoteVisualsDataItem wPshk;
        private static EmoteVisualsDataItem tSclp;
        private static EmoteVisualsDataItem iCclp;
        private static EmoteVisualsDataItem wPwav;
        private static EmoteVisualsDataItem wPsly;
        private static EmoteVisualsDataItem tSsly;
        private static EmoteVisualsDataItem wPclp;
        private static EmoteVisualsDataItem tStrl;
        private static EmoteVisualsDataItem iCang;

        /// <summary>
        /// Setters write only this item's serialized field and leave the static caches alone; those
        /// caches hold references to the items themselves, so a change made here is seen through
        /// any property that returns this item.
        /// </summary>
        public Kingdom Kingdom
        {
            get { return kingdom; }
            set { kingdom = value; }
        }

        public ResourceSprite PreviewSprite
        {
            get { return previewSprite; }
            set { previewSprite = value; }
        }

        /// <summary>
        /// Returns the stored array itself, so an element changed by a caller, or by OnEnable, is
        /// seen by every later reader.
        /// </summary>
        public ResourceSprite[] AnimationAssets
        {
            get { return animationAssets; }
        }

        public string StateName
        {
            get { return stateName; }
        }

        void OnEnable ()
        {
	        // The length check keeps index 0 in range: with an empty array the method stops before
	        // touching animationAssets[0].
	        if (animationAssets.Length < 1)
		        return;

	        // Both sprites must be valid before GetRegistryEntry is called on them; if either is
	        // not, nothing is changed.
	        if ((!animationAssets [0].IsValid || !previewSprite.IsValid))
		        return;

            // Example: if animationAssets[0] and previewSprite carry the same Guid but are
            // separate ResourceSprite objects, element 0 is replaced by previewSprite, so both
            // refer to one object afterwards; with different Guids the array stays as it was.
            if (animationAssets[0].GetRegistryEntry().Guid == previewSprite.GetRegistryEntry().Guid)
                animationAssets[0] = previewSprite;
        }

        /// <summary>
        /// Fetches the enum from EnumRegistry by a fixed key. A null result is not stored, so each
        /// read repeats the registry call until an enum comes back; a result of another type makes
        /// the explicit cast throw.
        /// </summary>
        public static EmoteVisualsData Values
        {
            get
            {
                if (values == null)
                {
                    values = (EmoteVisualsData)EnumRegistry.GetEnum("6a9a1b8c47b774f188cc0774a26e8a46");
                }
                return values;
            }
        }

        /// <summary>
        /// Each item property follows this pattern: return the cached field if it is set;
        /// otherwise, only when Values is not null, ask the enum for the item by its key. A null
        /// answer leaves the field null, so the lookup is tried again on the next read, and callers
        /// must expect null.
        /// </summary>
        public static EmoteVisualsDataItem ICsrp
        {
            get
            {
                if (iCsrp == null && Values != null)
                {
                    iCsrp = Values.GetEnumItem("cb7ca21015b50164e905bc5ffefd53fd");
                }
                return iCsrp;
            }
        }
        
        /// <summary>
        /// On a first read Values is evaluated twice, once in the condition and once for the call;
        /// once the enum is cached, both reads return the same static field.
        /// </summary>
        public static EmoteVisualsDataItem TStnk
        {
            get
            {
                if (tStnk == null && Values != null)
                {
                    tStnk = Values.GetEnumItem("329cb811dd3327148a96e686e59a0615");
                }
                return tStnk;
            }
        }
        
        /// <summary>
        /// When Values is null the lookup is skipped and the field is returned as it stands, which
        /// is null unless an earlier read succeeded.
        /// </summary>
        public static EmoteVisualsDataItem SWwav
        {
            get
            {
                if (sWwav == null && Values != null)
                {
                    sWwav = Values.GetEnumItem("864f2e216c0628b46b06645b040beb89");
                }
                return sWwav;
            }
        }
        
        /// <summary>
        /// Properties can be read in any order: each one goes through Values, which loads the enum
        /// itself if no earlier read did.
        /// </summary>
        public static EmoteVisualsDataItem ICshk
        {
            get
            {
                if (iCshk == null && Values != null)
                {
                    iCshk = Values.GetEnumItem("53837e718e3fd3a438790368c88bfcb8");
                }
                return iCshk;
            }
        }
        
        /// <summary>
        /// The &amp;&amp; short-circuits, so once tSang holds an item, later reads do not touch
        /// Values or the enum at all.
        /// </summary>
        public static EmoteVisualsDataItem TSang
        {
            get
            {
                if (tSang == null && Values != null)
                {
                    tSang = Values.GetEnumItem("8abaac624edb56b44aca6eb54ec32c58");
                }
                return tSang;
            }
        }
        
        /// <summary>
        /// There is no setter, so callers cannot replace the cached item; only the key string here
        /// decides which enum item this name yields.
        /// </summary>
        public static EmoteVisualsDataItem TSsad
        {
            get
            {
                if (tSsad == null && Values != null)
                {
                    tSsad = Values.GetEnumItem("5d5f48d3d3e5976458ecfd34756bf266");
                }
                return tSsad;
            }
        }
        
        public static EmoteVisualsDataItem ICsad
        {
            get
            {
                if (iCsad == null && Values != null)
                {
                    iCsad = Values.GetEnumItem("ef07703473761af479f896fead3d51a4");
                }
                return iCsad;
            }
        }
        
        /// <summary>
        /// This getter adds no logging or exception of its own; a null from the lookup is simply
        /// returned.
        /// </summary>
        public static EmoteVisualsDataItem WPtnk
        {
            get
            {
                if (wPtnk == null && Values != null)
                {
                    wPtnk = Values.GetEnumItem("ed6ae9445ff787241b99e844bfcdeb4c");
                }
                return wPtnk;
            }
        }
        
        public static EmoteVisualsDataItem ICtrl
        {
            get
            {
                if (iCtrl == null && Values != null)
                {
                    iCtrl = Values.GetEnumItem("8a7b3f54e67bc1449b6ed255c980f1fd");
                }
                return iCtrl;
            }
        }
        
        public static EmoteVisualsDataItem TSemb
        {
            get
            {
                if (tSemb == null && Values != null)
                {
                    tSemb = Values.GetEnumItem("b31d3d9413024554682e83551780e600");
                }
                return tSemb;
            }
        }
        
        public static EmoteVisualsDataItem SWhpy
        {
            get
            {
                if (sWhpy == null && Values != null)
                {
                    sWhpy = Values.GetEnumItem("949891d4c609d447c93312ec3e4f3d3a");
                }
                return sWhpy;
            }
        }
        
        /// <summary>
        /// Because the cache is static, the first successful read serves every later caller,
        /// whichever item instance or class it comes from.
        /// </summary>
        public static EmoteVisualsDataItem ICtnk
        {
            get
            {
                if (iCtnk == null && Values != null)
                {
                    iCtnk = Values.GetEnumItem("2295826550cbb0044b16a50f56149840");
                }
                return iCtnk;
            }
        }
        
        public static EmoteVisualsDataItem WPtrl
        {
            get
            {
                if (wPtrl == null && Values != null)
                {
                    wPtrl = Values.GetEnumItem("75a402e50a90b5c46a225787b2dca894");
                }
                return wPtrl;
            }
        }
        
        public static EmoteVisualsDataItem WPtmb
        {
            get
            {
                if (wPtmb == null && Values != null)
                {
                    wPtmb = Values.GetEnumItem("6fa691f514739e94d9abab2d35d11964");
                }
                return wPtmb;
            }
        }
        
        public static EmoteVisualsDataItem TSsrp
        {
            get
            {
                if (tSsrp == null && Values != null)
                {
                    tSsrp = Values.GetEnumItem("19b4ce5603bb7f44cbb65d25fb7ee264");
                }
                return tSsrp;
            }
        }
        
        public static EmoteVisualsDataItem ICwav
        {
            get
            {
                if (iCwav == null && Values != null)
                {
                    iCwav = Values.GetEnumItem("6ce91476c5601e84699f33b6837a12a7");
                }
                return iCwav;
            }
        }
        
        /// <summary>
        /// Example: a first read with the enum loaded and the key found sets sWtnk and returns it;
        /// every later read returns sWtnk straight away.
        /// </summary>
        public static EmoteVisualsDataItem SWtnk
        {
            get
            {
                if (sWtnk == null && Values != null)
                {
                    sWtnk = Values.GetEnumItem("a72a25b6e3898b544a40005dd31b82a3");
                }
                return sWtnk;
            }
        }
        
        public static EmoteVisualsDataItem SWshk
        {
            get
            {
                if (sWshk == null && Values != null)
                {
                    sWshk = Values.GetEnumItem("f8aa86c6674bd4f4c9a748ea7c9968df");
                }
                return sWshk;
            }
        }
        
        public static EmoteVisualsDataItem SWtrl
        {
            get
            {
                if (sWtrl == null && Values != null)
                {
                    sWtrl = Values.GetEnumItem("757d3167347a13b46b79d18bf3a5ddc3");
                }
                return sWtrl;
            }
        }
        
        public static EmoteVisualsDataItem WPsad
        {
            get
            {
                if (wPsad == null && Values != null)
                {
                    wPsad = Values.GetEnumItem("0277f8678b9e6ab468b92123add9c91d");
                }
                return wPsad;
            }
        }
        
        /// <summary>
        /// The getter does no checks on its key; any matching is left to GetEnumItem.
        /// </summary>
        public static EmoteVisualsDataItem IChpy
        {
            get
            {
                if (iChpy == null && Values != null)
                {
                    iChpy = Values.GetEnumItem("8dd828c7fab79364e8baa6de4e9984a8");
                }
                return iChpy;
            }
        }
        
        public static EmoteVisualsDataItem SWsrp
        {
            get
            {
                if (sWsrp == null && Values != null)
                {
                    sWsrp = Values.GetEnumItem("7aff2c68edbe77f4db73a84a77b6a03a");
                }
                return sWsrp;
            }
        }
        
        public static EmoteVisualsDataItem SWsad
        {
            get
            {
                if (sWsad == null && Values != null)
                {
                    sWsad = Values.GetEnumItem("b56df0e82576e3f4d94229ce6079b422");
                }
                return sWsad;
            }
        }
        
        public static EmoteVisualsDataItem SWclp
        {
            get
            {
                if (sWclp == null && Values != null)
                {
                    sWclp = Values.GetEnumItem("8ff7d3f810aa80c419f5b32d1f123e3a");
                }
                return sWclp;
            }
        }
        
        public static EmoteVisualsDataItem SWtmb
        {
            get
            {
                if (sWtmb == null && Values != null)
                {
                    sWtmb = Values.GetEnumItem("7bf85f09c48a56f4e95df29b9791d2c3");
                }
                return sWtmb;
            }
        }
        
        public static EmoteVisualsDataItem SWemb
        {
            get
            {
                if (sWemb == null && Values != null)
                {
                    sWemb = Values.GetEnumItem("04a54219ae7aa384e97340deeafd4744");
                }
                return sWemb;
            }
        }
        
        /// <summary>
        /// Example: a first read while Values is null returns null and leaves tShpy null; a read
        /// after the enum becomes available does the lookup then.
        /// </summary>
        public static EmoteVisualsDataItem TShpy
        {
            get
            {
                if (tShpy == null && Values != null)
                {
                    tShpy = Values.GetEnumItem("cb6a4279a01dc0345bad4605d946d674");
                }
                return tShpy;
            }
        }
        
        public static EmoteVisualsDataItem TSshk
        {
            get
            {
                if (tSshk == null && Values != null)
                {
                    tSshk = Values.GetEnumItem("f6b18ac99b9131045a574cc2504b07ea");
                }
                return tSshk;
            }
        }
        
        public static EmoteVisualsDataItem WPemb
        {
            get
            {
                if (wPemb == null && Values != null)
                {
                    wPemb = Values.GetEnumItem("16011df9a6a5c03408f719d3dde5bf28");
                }
                return wPemb;
            }
        }
        
        /// <summary>
        /// The field takes the lookup result directly, so after a null from GetEnumItem the next
        /// call cannot tell it apart from a cache that was never read.
        /// </summary>
        public static EmoteVisualsDataItem ICemb
        {
            get
            {
                if (iCemb == null && Values != null)
                {
                    iCemb = Values.GetEnumItem("3519182a2409bb441889ac64c61772b8");
                }
                return iCemb;
            }
        }
        
        public static EmoteVisualsDataItem ICsly
        {
            get
            {
                if (iCsly == null && Values != null)
                {
                    iCsly = Values.GetEnumItem("a9c0413aef1e54b40883c1d5d8e57849");
                }
                return iCsly;
            }
        }
        
        public static EmoteVisualsDataItem WPhpy
        {
            get
            {
                if (wPhpy == null && Values != null)
                {
                    wPhpy = Values.GetEnumItem("5461d66a223ef934d805542c3bfa9bf5");
                }
                return wPhpy;
            }
        }
        
        public static EmoteVisualsDataItem TSwav
        {
            get
            {
                if (tSwav == null && Values != null)
                {
                    tSwav = Values.GetEnumItem("9067406bfeb8a344d808b5805bed93ae");
                }
                return tSwav;
            }
        }
        
        public static EmoteVisualsDataItem ICtmb
        {
            get
            {
                if (iCtmb == null && Values != null)
                {
                    iCtmb = Values.GetEnumItem("4fc7c31c33e51e442909bf331be235fa");
                }
                return iCtmb;
            }
        }
        
        public static EmoteVisualsDataItem WPsrp
        {
            get
            {
                if (wPsrp == null && Values != null)
                {
                    wPsrp = Values.GetEnumItem("394bbe5ccec1a5b4abdbcf482a5615a4");
                }
                return wPsrp;
            }
        }
        
        public static EmoteVisualsDataItem WPang
        {
            get
            {
                if (wPang == null && Values != null)
                {
                    wPang = Values.GetEnumItem("802d351d9b930d14da13edfd080af204");
                }
                return wPang;
            }
        }
        
        public static EmoteVisualsDataItem TStmb
        {
            get
            {
                if (tStmb == null && Values != null)
                {
                    tStmb = Values.GetEnumItem("a61bb61dcaba83e4d8fb0370f6f69d42");
                }
                return tStmb;
            }
        }
        
        /// <summary>
        /// Like the other getters, this one does a single lookup and never touches any other item's
        /// cache.
        /// </summary>
        public static EmoteVisualsDataItem SWang
        {
            get
            {
                if (sWang == null && Values != null)
                {
                    sWang = Values.GetEnumItem("f93dac4ef8bf743939393196d7e173f9");
                }
                return sWang;
            }
        }
        
        public static EmoteVisualsDataItem SWsly
        {
            get
            {
                if (sWsly == null && Values != null)
                {
                    sWsly = Values.GetEnumItem("748d358e08a3be8459276126f5cb5dff");
                }
                return sWsly;
            }
        }
        
        public static EmoteVisualsDataItem WPshk
        {
            get
            {
                if (wPshk == null && Values != null)
                {
                    wPshk = Values.GetEnumItem("ec530d8ed67345e48978a67c14e1df72");
                }
                return wPshk;
            }
        }
        
        public static EmoteVisualsDataItem TSclp
        {
            get
            {
                if (tSclp == null && Values != null)
                {
                    tSclp = Values.GetEnumItem("67fe7e9e7a063654b8cedf60cc8d8973");
                }
                return tSclp;
            }
        }
        
        public static EmoteVisualsDataItem ICclp
        {
            get
            {
                if (iCclp == null && Values != null)
                {
                    iCclp = Values.GetEnumItem("3dd92abe8c6f7de429d6660cc5c5b33f");
                }
                return iCclp;
            }
        }
        
        /// <summary>
        /// A read before the registry can supply the enum returns null without caching anything,
        /// and a later read can still succeed.
        /// </summary>
        public static EmoteVisualsDataItem WPwav
        {
            get
            {
                if (wPwav == null && Values != null)
                {
                    wPwav = Values.GetEnumItem("42ae752fb627a7e4285bc085f63c4974");
                }
                return wPwav;
            }
        }
        
        public static EmoteVisualsDataItem WPsly
        {
            get
            {
                if (wPsly == null && Values != null)
                {
                    wPsly = Values.GetEnumItem("852f263fe08764e41a41a7100a644d15");
                }
                return wPsly;
            }
        }
        
        public static EmoteVisualsDataItem TSsly
        {
            get
            {
                if (tSsly == null && Values != null)
                {
                    tSsly = Values.GetEnumItem("7e8d483f228b0884c9d933a926e0bf2c");
                }
                return tSsly;
            }
        }
        
        public static EmoteVisualsDataItem WPclp
        {
            get
            {
                if (wPclp == null && Values != null)
                {
                    wPclp = Values.GetEnumItem("c30b9b5f9e421814ca52eff610b890a6");
                }
                return wPclp;
            }
        }
        
        public static EmoteVisualsDataItem TStrl
        {
            get
            {
                if (tStrl == null && Values != null)
                {
                    tStrl = Values.GetEnumItem("2f4be98f297d0fd4199a236d78839471");
                }
                return tStrl;
            }
        }
        
        /// <summary>
        /// Last of the item properties; each item name is a static field paired with a getter of
        /// this shape and that item's key.
        /// </summary>
        public static EmoteVisualsDataItem ICang
        {
            get
            {
                if (iCang == null && Values != null)
                {
                    iCang = Values.GetEnumItem("4a5f24bf0d34e894783b319dc1f8e250");
                }
                return iCang;
            }
        }
    }
}
