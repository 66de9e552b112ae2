/*
 * Unit tests for the RstUtils helpers AutoMap, TrySingleOrDefault and ContainsUnique, PeriodicTask
 * and RelayCommand. Each test builds its own inputs and asserts the results directly, with no
 * state shared between tests.
 */
using RstUtils;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace RstTests
{
    public class RstUtilsTests
    {
        /// <summary>
        /// The source values "new" and 5 differ from the target's defaults, so any copied value
        /// shows up in the assertions.
        /// </summary>
        private class Data
        {
            public string Name { get; set; } = "new";
            public int Count { get; set; } = 5;
        }

        private class BaseModel
        {
            [Map] public string Name { get; private set; } = "old";
        }

        /// <summary>
        /// Adds a protected mapped property and one with a private setter; Copy exposes the
        /// protected Count so the test can read it.
        /// </summary>
        private class Model : BaseModel
        {
            [Map] protected int Count { get; set; }
            [Map] public bool Extra { get; private set; } = true;
            public int Copy => Count;
        }

        [Fact]
        public void AutoMapCopiesMappedPropertiesOfTheRuntimeTypeAndKeepsTheRest()
        {
            // Declared as the base type but built as Model, so Count is only copied if mapping
            // follows the runtime type.
            BaseModel target = new Model();

            AutoMap.MapProperties(new Data(), target, null);

            Assert.Equal("new", target.Name);
            Assert.Equal(5, ((Model)target).Copy);
            // Data has no Extra, so the property must keep its initial true.
            Assert.True(((Model)target).Extra);
        }

        [Fact]
        public void TrySingleOrDefaultSucceedsOnlyOnExactlyOneMatch()
        {
            var items = new[] { 1, 2, 2 };

            Assert.Equal((1, true), items.TrySingleOrDefault(x => x == 1));
            // Two matches give the default value and false, exactly like no match on the next
            // line.
            Assert.Equal((0, false), items.TrySingleOrDefault(x => x == 2));
            Assert.Equal((0, false), items.TrySingleOrDefault(x => x == 3));
            Assert.False(items.ContainsUnique(x => x == 2));
        }

        [Fact]
        public async Task PeriodicTaskRunsUntilCancelledAndEndsNormally()
        {
            var source = new CancellationTokenSource();
            var runs = 0;

            // The action cancels the token on its third run; the test expects exactly three runs
            // and a normal completion rather than a cancelled task.
            var task = PeriodicTask.Run(TimeSpan.FromMilliseconds(10), source.Token, () => { if (++runs == 3) source.Cancel(); });

            await task;
            Assert.Equal(3, runs);
            Assert.Equal(TaskStatus.RanToCompletion, task.Status);
        }

        [Fact]
        public void RelayCommandCanExecuteFollowsItsPredicate()
        {
            var enabled = false;
            var runs = 0;
            var command = new RelayCommand(() => runs++, () => enabled);

            Assert.False(command.CanExecute(null));
            enabled = true;
            Assert.True(command.CanExecute(null));
            // A null predicate is expected to allow execution.
            Assert.True(new RelayCommand(() => { }, null).CanExecute(null));
            command.Execute(null);
            Assert.Equal(1, runs);
        }
    }
}
