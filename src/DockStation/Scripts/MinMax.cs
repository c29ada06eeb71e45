using System;

namespace DockStation
{
    /// <summary>
    /// Пара значений: наименьшее и наибольшее
    /// </summary>
    [Serializable]
    public struct MinMax<T>
    {
        public T min;   //Наименьшее
        public T max;   //Наибольшее

        public MinMax(T min, T max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
