/*
 * Shows one floating damage number that starts beside the camera's view, drifts outward and up,
 * and keeps turning to face the camera. Awake caches the Text and Animator, so Init must run after
 * Awake. Init picks a random start offset, sets the target point and styles the text. Update then
 * eases the object toward the target each frame.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Utils = ObvaRix.Mars.Util;

// ReSharper disable once CheckNamespace
namespace ObvaRix.Mars.Scenes.Hive.Ui
{
	public class DamageUiBehaviour : MonoBehaviour
	{
		private const int DefaultFontSize = 34;
		private const int DeltaFontSize = 4;
		private const float DamageIndicatorDistance = .4f;
		private const string DamageAnimationTypeKey = "isLong";
		private const float DefaultSize = .01f;

		private Vector3 startPosition;
		private Vector3 nextPosition;
		private Text text;
		private Animator animator;
		private Transform cameraTransform;
		private float speed = 2f;
		private float distance = 2.5f;
		private Vector3 overlay = new Vector3(0, 1, 0);

		public void Init(Transform camera, string value, Color color, bool isCritical, bool isMiss = false)
		{
			float startX = Random.Range(-1f, 1f);
			float startY = Random.Range(-2f, 0f);

			// Values in (0, 0.4) are pushed out to (0.4, 0.8); for example, 0.1 becomes 0.5.
			// Exactly 0 is left unchanged.
			startX = startX > 0 && startX < DamageIndicatorDistance
				? startX + DamageIndicatorDistance
				: startX;
			startX = startX < 0 && startX > -DamageIndicatorDistance
				? startX - DamageIndicatorDistance
				: startX;

			startPosition = new Vector3(startX, startY, 1f);
			// The target spreads x by 2.5 and lifts y by 1. For example, a start of (0.5, -1, 1)
			// gives a target of (1.25, 0, 1).
			nextPosition = new Vector3(startPosition.x * distance, startPosition.y, startPosition.z) + overlay;

			transform.localPosition = startPosition - camera.transform.forward;
			// The negative x scale mirrors the text horizontally, to pair with LookAt in Update,
			// which points the object's forward axis at the camera.
			transform.localScale = new Vector2(-DefaultSize, DefaultSize);

			text.text = value;
			text.color = color;
			// When isCritical is true, isMiss is not checked.
			text.fontSize = isCritical ? DefaultFontSize + DeltaFontSize : isMiss ? 30 : DefaultFontSize;
			animator.SetBool(DamageAnimationTypeKey, isCritical);
			cameraTransform = camera;
		}

		private void Awake()
		{
			text = GetComponent<Text>();
			animator = GetComponent<Animator>();
		}

		private void Update()
		{
			float step = speed * Time.deltaTime;

			// Each frame the object covers only a fraction of the remaining gap, so the movement
			// eases out and never lands exactly on the target. At 60 fps the step is about 0.033.
			transform.localPosition = Vector3.Lerp(transform.localPosition, nextPosition, step);

			if (null != cameraTransform)
			{
				transform.LookAt(cameraTransform);
			}
		}
	}
}
