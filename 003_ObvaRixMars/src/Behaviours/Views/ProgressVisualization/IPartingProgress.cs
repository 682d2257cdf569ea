using System;
using System.Runtime.CompilerServices;
using UniRx;

namespace ObvaRix.Mars.Behaviours.Views.ProgressVisualization
{
	/// <summary>
	/// Машина состояний для прогресса
	/// </summary>
	public interface IPartingProgress : IProgress<float>
	{
		/// <summary>
		/// Добавляем новый подпрогресс
		/// </summary>
		/// <param name="weight">вес прогресса</param>
		/// <param name="name">подпись прогресса</param>
		void AddPart(float weight, string name);
		/// <summary>
		/// Завершаем текущий прогресс
		/// </summary>
		void CompleteCurrentStep();
		/// <summary>
		/// Сбрасываем прогресс
		/// </summary>
		void ResetProgress();
		/// <summary>
		/// Удаляем все части прогресса
		/// </summary>
		void ResetAll();
		/// <summary>
		/// Текущий прогресс
		/// </summary>
		IProgress<float> GetCurretPart();
	}

	/// <summary>
	/// Null-tolerant wrappers, so callers can pass a progress reporter that may not exist.
	/// </summary>
	public static class PartingProgressExtentions
	{
		public static void SafeAddPart(this IPartingProgress partingProgress, float weight, string name)
		{
			partingProgress?.AddPart(weight, name);
		}

		public static void SafeCompleteCurrentStep(this IPartingProgress partingProgress)
		{
			partingProgress?.CompleteCurrentStep();
		}

		public static void SafeResetAll(this IPartingProgress partingProgress)
		{
			partingProgress?.ResetAll();
		}
	}
}
