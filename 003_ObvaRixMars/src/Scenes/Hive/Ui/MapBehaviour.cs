/*
 * Draws the shrinking safe zone and the player and friend markers on two views: a full map and a
 * minimap. Only the view selected by isOpen is animated. Open and Close copy the zone state
 * across, so switching views does not make the zone jump. Adjust takes each Squeeze and sets the
 * current and target circle in map units. FixedUpdate then interpolates the visible zone from its
 * start to its target over shrinkTime, which Render or FrameSync sets. Start computes the
 * world-to-map factor, so Adjust calls made before Start would scale every value by zero.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using GameObjects = ObvaRix.Mars.Util.GameObjects;

// ReSharper disable once CheckNamespace
namespace ObvaRix.Mars.Scenes.Hive.Ui
{
	public class MapBehaviour : MonoBehaviour
	{
		private const float MapSize = 800f;
		private const float MiniMapSize = 1024f;
		private const int MinDistanceForRender = 50;

		[SerializeField] private RectTransform playerIndicator;
		[SerializeField] private RectTransform zoneTransform;
		[SerializeField] private RectTransform zoneInnerTransform;

		[Header("Mini Map Properties")]
		[SerializeField] private RectTransform miniPlayerIndicator;
		[SerializeField] private RectTransform miniZoneTransform;
		[SerializeField] private RectTransform miniZoneInnerTransform;
		[SerializeField] private RectTransform miniMapTransform;
		[SerializeField] private RectTransform safeLineTransform;

		[Header("Friend")]
		[SerializeField] private RectTransform friendIndicator;
		[SerializeField] private RectTransform miniFriendIndicator;

		private bool isOpen;
		private float mapDelta;
		private Vector3 currentPosition;
		private Vector2 currentScale;

		private float startTime;
		private float shrinkTime;

		private Vector3 startPosition;
		private Vector3 nextPosition;
		private Vector2 nextScale;
		private Vector2 startScale;

		private Transform ActorTransform { get; set; }
		private Transform FriendTransform { get; set; }

		private void Start()
		{
			zoneTransform.localPosition = Vector3.zero;
			zoneTransform.sizeDelta = Vector3.zero;
			zoneInnerTransform.localPosition = Vector3.zero;
			zoneInnerTransform.sizeDelta = Vector3.zero;
			miniZoneTransform.localPosition = Vector3.zero;
			miniZoneTransform.sizeDelta = Vector3.zero;
			miniZoneInnerTransform.localPosition = Vector3.zero;
			miniZoneInnerTransform.sizeDelta = Vector3.zero;
			// The world-to-map factor is 800 / 625 = 1.28, so a world x of 100 maps to 128.
			mapDelta = MapSize / 625;

			GameObjects.NotActive(friendIndicator.gameObject, miniFriendIndicator.gameObject);
		}

		private void FixedUpdate()
		{
			// The && parts bind before ||, so the zone animates only when the visible view's size
			// differs from currentScale.
			if (isOpen && zoneTransform.sizeDelta != currentScale ||
			    !isOpen && miniZoneTransform.sizeDelta != currentScale)
			{
				var timespan = Time.time - startTime;
				// Lerp clamps the step to at most 1, so once shrinkTime has elapsed the zone stays
				// at the target.
				var step = timespan / shrinkTime;

				if (isOpen)
				{
					zoneTransform.localPosition = Vector3.Lerp(startPosition, nextPosition, step);
					zoneTransform.sizeDelta = Vector2.Lerp(startScale, nextScale, step);

					FrameSync(zoneTransform);
				}
				else
				{
					miniZoneTransform.localPosition = Vector3.Lerp(startPosition, nextPosition, step);
					miniZoneTransform.sizeDelta = Vector2.Lerp(startScale, nextScale, step);

					FrameSync(miniZoneTransform);
				}
			}

			if (ActorTransform)
			{
				var eulerAngles = ActorTransform.rotation.eulerAngles;

				if (isOpen)
				{
					playerIndicator.rotation = Quaternion.Euler(0f, 0f, -eulerAngles.y);
					playerIndicator.localPosition = new Vector2(ActorTransform.position.x * mapDelta,
						ActorTransform.position.z * mapDelta);

					if (FriendTransform)
					{
						friendIndicator.localPosition = new Vector2(FriendTransform.position.x * mapDelta,
							FriendTransform.position.z * mapDelta);
					}
				}
				else
				{
					miniPlayerIndicator.rotation = Quaternion.Euler(0f, 0f, -eulerAngles.y);
					// The minimap content moves opposite to the player, which keeps the player at
					// the view's centre. The indicator turns by the negative yaw.
					miniMapTransform.localPosition = new Vector2(-ActorTransform.position.x * mapDelta,
						-ActorTransform.position.z * mapDelta);

					if (FriendTransform)
					{
						miniFriendIndicator.localPosition = new Vector2(FriendTransform.position.x * mapDelta,
							FriendTransform.position.z * mapDelta);
					}
				}
			}
		}

		private void FrameSync(RectTransform t)
		{
			// This is the ratio of the drawn width to the width the latest Adjust reports. A ratio
			// of 1.15 or 0.85 is tolerated. A width of 120 against 100 triggers a reset.
			float difference = t.sizeDelta.x / currentScale.x;

			if (difference > 1.15f || difference < .85f)
			{
				// Snaps to the latest reported circle and restarts the interpolation from there.
				// The new duration is HiveUiBehaviour.Timer divided by 1000.
				t.localPosition = startPosition = currentPosition;
				t.sizeDelta = startScale = currentScale;

				startTime = Time.time;
				shrinkTime = HiveUiBehaviour.Timer / 1000;
			}
		}

		private void RenderSafeLine(Vector3 origin, Vector3 target, float radius)
		{
			// This is the distance from the player to the circle's edge in map units. It is
			// negative when the player is inside.
			float distance = Vector3.Distance(origin, target) - radius;
			bool isSafe = distance < 0;

			// The line is shown only when the player is more than 50 map units outside the edge.
			bool isClose = distance > MinDistanceForRender;

			Vector3 targetVector = target - origin;
			// The angle, in degrees, of the direction from the player to the next centre, measured
			// from the right axis. It rotates the line to point that way.
			float angle = Quaternion.FromToRotation(Vector3.right, targetVector).eulerAngles.z;

			if (isSafe)
			{
				GetComponent<HiveUiBehaviour>().ShowSafeNotify();
			}
			else
			{
				GetComponent<HiveUiBehaviour>().ShowUnsafeNotify();
			}

			safeLineTransform.gameObject.SetActive(isClose);
			safeLineTransform.localRotation = Quaternion.Euler(0, 0, angle);
		}

		public void Render(Stage stage)
		{
			// The shrink duration is the gap between the stage's end and shrink times. The timer
			// restarts from now.
			shrinkTime = stage.EndsAfter - stage.ShrinksAfter;
			startTime = Time.time;
		}

		public void Adjust(Squeeze squeeze)
		{
			if (null == squeeze || null == squeeze.Center || null == squeeze.NextCenter)
			{
				return;
			}

			var center = new Vector3(squeeze.Center.x * mapDelta, squeeze.Center.z * mapDelta, 0f);
			nextPosition = new Vector3(squeeze.NextCenter.x * mapDelta, squeeze.NextCenter.z * mapDelta, 0f);

			// The radius is doubled because sizeDelta holds the diameter. A world radius of 100
			// becomes 100 × 2 × 1.28 = 256 map units.
			float radius = squeeze.Radius * 2 * mapDelta;
			float nextRadius = squeeze.NextRadius * 2 * mapDelta;
			nextScale = new Vector2(nextRadius, nextRadius);

			currentPosition = (null != squeeze.Center)
				? center
				: Vector3.zero;
			currentScale = new Vector3(radius, radius);

			if (isOpen)
			{
				zoneInnerTransform.localPosition = (null != squeeze.NextCenter)
					? nextPosition
					: Vector3.zero;

				zoneInnerTransform.sizeDelta = nextScale;
			}
			else
			{
				miniZoneInnerTransform.localPosition = (null != squeeze.NextCenter)
					? nextPosition
					: Vector3.zero;

				miniZoneInnerTransform.sizeDelta = nextScale;

				// The safe-line check and the safe or unsafe notices run only while the minimap is
				// showing and a player has been set.
				if (null != ActorTransform)
				{
					var origin = new Vector2(ActorTransform.position.x * mapDelta,
						ActorTransform.position.z * mapDelta);

					// The player's map position is widened to Vector3 with z = 0. Halving
					// nextRadius turns the diameter back into a radius.
					RenderSafeLine(origin, nextPosition, nextRadius / 2);
				}
			}
		}

		public void InitPlayer(Transform actor)
		{
			ActorTransform = actor;
		}

		public void InitFriend(Transform friendActor)
		{
			FriendTransform = friendActor;

			// The friend markers stay hidden from Start until a friend is set here.
			GameObjects.Active(friendIndicator.gameObject, miniFriendIndicator.gameObject);
		}

		/// <summary>
		/// Marked so these methods count as used even though no code here calls them.
		/// </summary>
		[UsedImplicitly]
		public void Open(GameObject mapObject)
		{
			isOpen = true;
			mapObject.SetActive(true);

			// Copying the minimap zone into the full map lets the zone carry on from where it was
			// drawn.
			zoneTransform.localPosition = miniZoneTransform.localPosition;
			zoneTransform.sizeDelta = miniZoneTransform.sizeDelta;
			zoneInnerTransform.localPosition = miniZoneInnerTransform.localPosition;
			zoneInnerTransform.sizeDelta = miniZoneInnerTransform.sizeDelta;

			SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick, false);
		}

		[UsedImplicitly]
		public void Close(GameObject mapObject)
		{
			isOpen = false;
			mapObject.SetActive(false);

			miniZoneTransform.localPosition = zoneTransform.localPosition;
			miniZoneTransform.sizeDelta = zoneTransform.sizeDelta;
			miniZoneInnerTransform.localPosition = zoneInnerTransform.localPosition;
			miniZoneInnerTransform.sizeDelta = zoneInnerTransform.sizeDelta;

			SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick, false);
		}
	}
}
