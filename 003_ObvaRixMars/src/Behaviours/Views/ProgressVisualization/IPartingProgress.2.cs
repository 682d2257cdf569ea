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
        /// Текущий прогресс
        /// </summary>
        IProgress<float> GetCurretPart();
        /// <summary>
        /// Сбрасываем прогресс
        /// </summary>
        void ResetProgress();
        /// <summary>
        /// Удаляем все части прогресса
        /// </summary>
        void ResetAll();
    }
}
