using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace ObvaRix.Mars.Behaviours.Views.ProgressVisualization
{
	public static class AsyncOperationProgressExtensions
	{
		/// <summary>
		/// Loading progress that Unity reports once a scene waits for its activation.
		/// </summary>
		private const float ActivationProgress = 0.9f;

		/// <summary>
		/// Adds a part to the progress, reports the operation's progress into it every frame and
		/// emits the operation once it is done, or loaded and waiting for its activation.
		/// </summary>
		public static IObservable<AsyncOperation> ToObservable(this AsyncOperation operation,
			IPartingProgress progress, float weight, string partName)
		{
			progress.SafeAddPart(weight, partName);
			return Observable.FromMicroCoroutine<AsyncOperation>((observer, cancellationToken) =>
				WaitOperation(operation, progress, observer, cancellationToken));
		}

		private static IEnumerator WaitOperation(AsyncOperation operation, IPartingProgress progress,
			IObserver<AsyncOperation> observer, CancellationToken cancellationToken)
		{
			while (!operation.isDone && operation.progress < ActivationProgress)
			{
				if (cancellationToken.IsCancellationRequested)
				{
					yield break;
				}

				progress?.GetCurretPart()?.Report(operation.progress);
				yield return null;
			}

			progress.SafeCompleteCurrentStep();
			observer.OnNext(operation);
			observer.OnCompleted();
		}
	}
}
