/*
 * Shows queued key/text popups one at a time at a spawn point, turned to face the main camera.
 * Enqueue adds an entry and starts display only when no popup is active; each popup stays active
 * for 750 ms, then DestroyItem retires it and pulls the next entry. A retired popup is moved to
 * the last sibling and returned to the object buffer 750 ms later, so it can overlap briefly with
 * the next one. Start must run before Enqueue, because display uses the buffer and camera set
 * there.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class ActorTakeQueueBehaviour : MonoBehaviour
    {
        private const int BufferSize = 2;
        
        private const long DelayTime = 750;

        [SerializeField]
        private Transform spawnPoint;

        [SerializeField]
        private GameObject itemPrefab;
        
        private readonly Queue<TakeArgs> queue = new Queue<TakeArgs>();

        /// <summary>
        /// Number of popups currently in their active 750 ms window. Enqueue and DestroyItem use it
        /// to decide whether to start the next entry.
        /// </summary>
        private int dequeueScheduledCount;

        private ObjectBuffer itemBuffer;

        private Camera localCamera;


        public void Enqueue(string key, string text)
        {                
            Enqueue(new TakeArgs(key, text));
        }

        private void Enqueue(TakeArgs args)
        {
            queue.Enqueue(args);

            // When a popup is already active, the new entry waits in the queue; the active popup's
            // DestroyItem will dequeue it.
            if (dequeueScheduledCount == 0)
            {
                TryDequeue();
            }
        }

        [UsedImplicitly]
        private void Start()
        {
            itemBuffer = new ObjectBuffer(itemPrefab, BufferSize);
            localCamera = Camera.main;
        }

        private void TryDequeue()
        {
            var ms750 = TimeSpan.FromMilliseconds(DelayTime);
                
            TakeArgs args = queue.Dequeue();
            // Popups come from the buffer created in Start with two slots, enough for one active
            // popup and one retiring popup.
            GameObject item = itemBuffer.Instantiate();
                
            item.transform.SetParent(spawnPoint);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            item.transform.localRotation = Quaternion.identity;
            item.transform.LookAt(localCamera.transform);
            item.GetComponent<TakeQueueItemBehaviour>().Init(args.Key, args.Text);
            // The sibling index is the active count before incrementing, so with the usual single
            // active popup it goes to index 0.
            item.transform.SetSiblingIndex(dequeueScheduledCount);
                
            dequeueScheduledCount++;

            Observable
                .Timer(ms750)
                .ObserveOnMainThread()
                .Subscribe(_ => { DestroyItem(item); });
        }

        private void DestroyItem(GameObject item)
        {
            var ms750 = TimeSpan.FromMilliseconds(DelayTime);
            Observable
                .Timer(ms750)
                .ObserveOnMainThread()
                .Subscribe(_ => { itemBuffer.Destroy(item); });
    
            // The retiring popup moves to the end of the sibling list and is returned to the
            // buffer after a further 750 ms.
            item.transform.SetAsLastSibling();
            dequeueScheduledCount--;

            // Chains display: each finished popup starts the next queued entry, so the queue
            // drains one popup per 750 ms.
            if (!queue.IsNullOrEmpty())
            {
                TryDequeue();
            }
        }
    }

    public struct TakeArgs
    {
        public TakeArgs(string key, string text) : this()
        {
            Key = key;
            Text = text;
        }

        public string Key { get; }

        public string Text { get; }
    }
}
