/*
 * Declares a repository of BaseWorker items with add, delete, listing (optionally filtered by a
 * Predicate) and lookup by Type.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.GameplayWorkers;

namespace Assets.Scripts.Interfaces
{
    internal interface IRepositoryWorkers<T> where T : BaseWorker
    {
        IEnumerable<T> GetAll();
        IEnumerable<T> GetAll(Predicate<T> predicate);
        T GetByType(Type type);
        T GetByType<T1>();
        void Add(T item);
        void Delete(T item);
    }
}
