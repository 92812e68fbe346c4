/*
 * Combines predicates into one test: under Conjunction, the default, every predicate must hold,
 * otherwise any one; the explicit cast exposes this as one Predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENLAVIA.Extensions.System
{
    /// <summary>
    /// Набор условий фильтра, склеенных по TypeComparison.
    /// </summary>
    public class MultiPredicate<T>
    {
        private readonly List<Predicate<T>> Predicates = new List<Predicate<T>>();

        private readonly TypeComparison Comparison;

        public MultiPredicate() : this(TypeComparison.Conjunction) { }

        public MultiPredicate(TypeComparison comparison)
        {
            Comparison = comparison;
        }

        public void Add(Predicate<T> predicate) => Predicates.Add(predicate);

        /// <summary>
        /// Copies other's current predicates but not its comparison mode.
        /// </summary>
        public void AddRange(MultiPredicate<T> other) => Predicates.AddRange(other.Predicates);

        /// <summary>
        /// Conjunction: должны выполниться все условия; Disjunction: хотя бы одно.
        /// Пустой набор пропускает все.
        /// </summary>
        public bool Invoke(T item)
        {
            // Needed for Disjunction: Any over an empty list is false, which would reject every
            // item.
            if (Predicates.Count == 0) return true;
            // All and Any stop at the first deciding predicate, so later ones may not run.
            if (Comparison == TypeComparison.Conjunction) return Predicates.All(p => p(item));
            return Predicates.Any(p => p(item));
        }

        public static explicit operator Predicate<T>(MultiPredicate<T> multiPredicate) => multiPredicate.Invoke;
    }
}
