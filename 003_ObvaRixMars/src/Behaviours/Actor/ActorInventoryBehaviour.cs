/*
 * Holds the actor's equipped item render. When overlap is enabled, it polls every overlapDelay
 * milliseconds for loose world items and drop-box contents within overlapRadius. Each poll
 * rebuilds the overlap list and compares a hash of its sorted item ids with the last one, firing
 * enter or left events only when the hash changes. Equip instantiates the item prefab in the right
 * hand and points the weapon and throw components at it. Melee swaps the render for a default
 * melee object created on first use. Initialize must run before Start, because Start reads the
 * overlap flag only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Actor
{
	public class ActorInventoryBehaviour : MonoBehaviour
	{
		[SerializeField] private GameObject defaultMeleePrefab;
		[SerializeField] private int overlapDelay = 250;
		[SerializeField] private float overlapRadius = 4f;
		private Db currentDb;

		private bool hadOverlap;

		private List<OverlapItem> overlapItems = new List<OverlapItem>();
		private string overlapHash;
		private GameObject renderMelee;
		private GameObject currentRender;

		private readonly ISubject<Unit> overlapEnterSubject = new Subject<Unit>();

		private readonly ISubject<Unit> overlapLeftSubject = new Subject<Unit>();


		[UsedImplicitly]
		private void Start()
		{
			// The flag is read only here, so enabling overlap after Start has no effect.
			if (OverlapEnabled)
			{
				TimeSpan delay = TimeSpan.FromMilliseconds(overlapDelay);
				Observable
					.Interval(delay)
					.ObserveOnMainThread()
					.Subscribe(_ =>
					{
						overlapItems = this.FindAllItems(transform.position, overlapRadius);

						string currentHash = OverlapHash(overlapItems);
                    
						if (overlapHash != currentHash)
						{
							// Going from some items to none resets the hash and fires left. Any
							// other change, including one non-empty set to another, stores the new
							// hash and fires enter.
							if (!overlapHash.IsNullOrEmpty() && overlapItems.IsNullOrEmpty())
							{
								overlapHash = string.Empty;
								overlapLeftSubject.OnNext(Unit.Default);
							}
							else
							{
								overlapHash = currentHash;
								overlapEnterSubject.OnNext(Unit.Default);
							}
						}
					})
					.AddTo(gameObject);
			}
		}

		public IObservable<Unit> OverlapEnterListener => overlapEnterSubject;
		public IObservable<Unit> OverlapLeftListener => overlapLeftSubject;
		public List<OverlapItem> OverlapItems => overlapItems;

		/// <summary>
		/// LINQ First throws when the list is empty, so check OverlapItems before reading this
		/// property.
		/// </summary>
		public OverlapItem FirstOverlapItem => overlapItems.First();

		public IEnumerable<OverlapItem> OverlapAutomaticItems => OverlapItems
			.Where(overlap => overlap != null && overlap.Item.IsAutomatic(currentDb)).ToList();

		public OverlapItem RandomAutomaticOverlapItem => OverlapAutomaticItems.RandomElement();

		public bool OverlapEnabled { get; private set; }

		public GameObject CurrentRender => currentRender;

		public string CurrentItemId { get; private set; }

		public void Initialize(Db db, bool overlapEnabled)
		{
			currentDb = db;
			OverlapEnabled = overlapEnabled;
		}

		public void Equip(GameObject prefab, Item item)
		{
			if (item == null)
			{
				return;
			}

			var ab = GetComponent<ActorBehaviour>();
			var awb = GetComponent<ActorWeaponBehaviour>();
			var atb = GetComponent<ActorThrowBehaviour>();
			var acb = GetComponent<ActorCrouchBehaviour>();

			Db db = SimpleStorage.Instance.Db;
			ItemDef itemDef = db.FindItemDef(item);
            
			if (itemDef == null)
			{
				return;
			}
            
			// The id is recorded for any item that has a definition. An item of a kind other than
			// weapon or throwable leaves the render unchanged.
			CurrentItemId = item.Id;

			if ("weapon" == itemDef.Kind)
			{
                
				if (null != currentRender)
				{
					Destroy(currentRender);
				}

				// The previous render is destroyed before the new one is created under the right
				// hand.
				currentRender = Instantiate(prefab, ab.RightHandTransfrom);
				Items.WeaponBehaviour currentItemWeapon = currentRender.GetComponent<Items.WeaponBehaviour>();
				currentItemWeapon.Initialize(item);
				currentItemWeapon.SetRootColliderEnabled(false);
				
				awb.InitializeItem(item, currentItemWeapon.OutputTransform);
				// Equipping a weapon clears the throw item, and equipping a throwable clears the
				// weapon item, so only one of the two components holds an item.
				atb.Initialize(null);
				// Reapplies the crouch component's current fade state to the new render.
				acb.ChangeItem(GetComponent<ActorCrouchBehaviour>());
			}
			else if ("throwable" == itemDef.Kind)
			{
				if (null != currentRender)
				{
					Destroy(currentRender);
				}

				currentRender = Instantiate(prefab, ab.RightHandTransfrom);
				Items.WeaponBehaviour currentItemWeapon = currentRender.GetComponent<Items.WeaponBehaviour>();
				currentItemWeapon.Initialize(item);
				currentItemWeapon.SetRootColliderEnabled(false);

				awb.InitializeItem(null, currentItemWeapon.OutputTransform);
				atb.Initialize(item);
				acb.ChangeItem(GetComponent<ActorCrouchBehaviour>());
			}
		}

		public void Clear()
		{
			if (null != currentRender)
			{
				Destroy(currentRender);
			}
            
			// The weapon and throw components are reset only if an item was equipped.
			if (CurrentItemId != null)
			{
				var awb = GetComponent<ActorWeaponBehaviour>();
				var atb = GetComponent<ActorThrowBehaviour>();

				awb.InitializeItem(null, null);
				atb.Initialize(null);
                
				CurrentItemId = null;
			}
		}

		public GameObject GetCurrentRender()
		{
			return currentRender;
		}

		public void Melee(bool isEnabled)
		{
			if (null == renderMelee && null != gameObject)
			{
				ActorBehaviour actorBehaviour = gameObject.GetComponent<ActorBehaviour>();
                
				if (null != actorBehaviour && null != actorBehaviour.RightHandTransfrom)
				{
					// The default melee object is created on the first call and reused afterward.
					renderMelee = Instantiate(defaultMeleePrefab, actorBehaviour.RightHandTransfrom);
				}
			}

			if (isEnabled)
			{
				if (null != currentRender)
				{
					GameObjects.NotActive(currentRender);
				}
				
				GameObjects.Active(renderMelee);
			}
			else
			{
				if (null != currentRender)
				{
					GameObjects.Active(currentRender);
				}
				
				GameObjects.NotActive(renderMelee);
			}
		}

		private static string OverlapHash(List<OverlapItem> items)
		{
			if (items.IsNullOrEmpty())
			{
				return string.Empty;
			}

			// Ids are sorted so the same set gives the same hash in any order. For example, ids
			// "a2" and "a1" produce "a1a2".
			var hashesToArray = items
				.OrderBy(i => i.Item.Id)
				.Select(i => i.Item.Id.ToString())
				.ToArray();
			
			return string.Join(string.Empty, hashesToArray);
		}
        
        private List<OverlapItem> FindAllItems(Vector3 position, float radius)
        {
            WorldProvider worldProvider = WorldProvider.Instance;
            List<OverlapItem> allItems = new List<OverlapItem>();
            List<WorldItem> worldItems = worldProvider.FindItems(position, radius);
            List<DropBox> boxes = worldProvider.FindBoxes(position, radius);
            
            worldItems.ForEach(i => { allItems.Add(new OverlapItem(i, null)); });
            
            boxes.ForEach(b =>
            {
                // A box whose item list is null adds nothing. Loose items are paired with no box.
                var localItems = b.Items ?? new List<Item>();
                localItems.ForEach(i => { allItems.Add(new OverlapItem(i, b)); });
            });
            
            return allItems;
        }

        
        public class OverlapItem
        {
            public OverlapItem(Item item, DropBox dropBox = null)
            {
                Item = item;
                DropBox = dropBox;
            }

            public Item Item { get; set; }

            public DropBox DropBox { get; set; }

            /// <summary>
            /// True for items found inside a drop box.
            /// </summary>
            public bool Boxed => null != DropBox;
        }
	}
}
