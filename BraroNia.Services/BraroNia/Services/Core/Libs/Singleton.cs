/*
 * Gives each class T one instance, created on first Instance access through its parameterless
 * constructor, even a private one; Lazy ensures it is built only once.
 */
using System;

namespace BraroNia.Services.Core.Libs
{
    public abstract class Singleton<T> where T : class
    {
        static readonly Lazy<T> lazy =
            new Lazy<T>(() => (T) Activator.CreateInstance(typeof(T), true));

        public static T Instance
        {
            get { return lazy.Value; }
        }

        protected Singleton()
        {
        }
    }
}
