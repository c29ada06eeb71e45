using System;
using System.Collections.Generic;
using UnityEngine;

namespace DockStation
{
    /// <summary>
    /// Модуль: при старте находит нужные ему модули и, если все на месте, запускается
    /// </summary>
    public abstract class Module : MonoBehaviour
    {
        protected List<Type> lstRequiredModuls;                                    //Типы модулей, без которых модуль не работает
        private Dictionary<Type, Module> dRequiredModules = new Dictionary<Type, Module>(); //Найденные модули

        /// <summary>
        /// Имя модуля
        /// </summary>
        public string Name
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Инициализация компонентов
        /// </summary>
        protected virtual void Awake()
        {
            lstRequiredModuls = new List<Type>();
        }

        /// <summary>
        /// Старт: инициализация, затем запуск модуля
        /// </summary>
        private void Start()
        {
            if (Initialization())
            {
                LaunchModule();
            }
        }

        /// <summary>
        /// Найти на сцене все нужные модули
        /// </summary>
        /// <returns>Все модули найдены</returns>
        protected virtual bool Initialization()
        {
            bool b = true;
            foreach (Type t in lstRequiredModuls)
            {
                Module m = FindObjectOfType(t) as Module;
                if (m == null)
                {
                    Debug.LogErrorFormat("Module {0}: Required module \"{1}\" is not exist!", Name, t.Name);
                    b = false;
                }
                else
                {
                    dRequiredModules[t] = m;
                }
            }
            return b;
        }

        /// <summary>
        /// Получить нужный модуль
        /// </summary>
        /// <typeparam name="T">Тип модуля</typeparam>
        protected T requiredModule<T>() where T : Module
        {
            return (T)dRequiredModules[typeof(T)];
        }

        /// <summary>
        /// Запуск модуля
        /// </summary>
        public abstract void LaunchModule();
    }
}
