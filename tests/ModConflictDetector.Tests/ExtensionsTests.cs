/*
 * Checks that an empty MultiPredicate accepts any value, and that a conjunction including
 * predicates added from another MultiPredicate needs all of them to pass. Also checks that
 * PropertyPathHelper follows a dotted path on a ModInfo read from a one-resource package.
 */
using FENLAVIA.Extensions;
using FENLAVIA.Extensions.System;
using ModConflictDetector.Model;
using PribeTo.SimsMods.Enums;
using System;
using Xunit;

namespace ModConflictDetector.Tests
{
    public class ExtensionsTests
    {
        [Fact]
        public void MultiPredicateConjunctionNeedsEveryPredicate()
        {
            var empty = new MultiPredicate<object>();
            Assert.True(((Predicate<object>)empty)(3));

            var filter = new MultiPredicate<object>(TypeComparison.Conjunction);
            filter.Add(x => (int)x > 2);
            var other = new MultiPredicate<object>();
            other.Add(x => (int)x % 2 == 0);
            filter.AddRange(other);
            var predicate = (Predicate<object>)filter;
            // 4 passes both tests, 3 fails the even test, and 2 fails the greater-than-2 test.
            Assert.True(predicate(4));
            Assert.False(predicate(3));
            Assert.False(predicate(2));
        }

        [Fact]
        public void PropertyPathTakesTheSubclassProperty()
        {
            using (var dir = new TempFolder())
            {
                new PackageWriter().Add(0x0333406C, 0, 1, new byte[] { 1 }).Save(dir.File("a.package"));
                var mod = new ModInfo(dir.File("a.package"), false);
                Assert.Equal(PackageCategoriesEnum.TS4, PropertyPathHelper.GetValue(mod, "SimsMod.Categories"));
            }
        }
    }
}
