/*
 * Stores workers keyed by their runtime type, so it holds at most one worker per concrete class,
 * and a lookup needs that exact type. Add throws on a second worker of the same type. Delete
 * removes whichever worker is stored under the item's type, even if it is a different instance.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.GameplayWorkers;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Game
{
    internal class WorkersRepository<T> : IRepositoryWorkers<T> where T : BaseWorker
    {
        readonly ICellSuperVisor _cellSuperVisor;

        readonly Dictionary<Type, T> _dictionary;

        public WorkersRepository(ICellSuperVisor cellSuperVisor)
        {
            _cellSuperVisor = cellSuperVisor;
            _dictionary = new Dictionary<Type, T>();
        }

        public IEnumerable<T> GetAll()
        {            
            return _dictionary.Values;
        }

        /// <summary>
        /// Copies the values into an array so that Array.FindAll can filter them, then turns the
        /// matches into a list with Helper.ConvertArrayToList.
        /// </summary>
        public IEnumerable<T> GetAll(Predicate<T> predicate)
        {
            var temp = new T[_dictionary.Values.Count];
            _dictionary.Values.CopyTo(temp, 0);

            T[] result = Array.FindAll(temp, predicate);

            return Helper.ConvertArrayToList(result);            
        }

        public T GetByType(Type type)
        {
            if (_dictionary.ContainsKey(type))
            {
                return _dictionary[type];
            }

            throw new UnityException("Can not find key in Workers Repository");
        }

        /// <summary>
        /// Unlike the overload that takes a Type, a missing key here throws KeyNotFoundException
        /// rather than UnityException.
        /// </summary>
        public T GetByType<T1>()
        {
            return _dictionary[typeof (T1)];
        }

        public void Add(T item)
        {
            _dictionary.Add(item.GetType(), item );
        }

        public void Delete(T item)
        {
            _dictionary.Remove(item.GetType());
        }
    }
}
