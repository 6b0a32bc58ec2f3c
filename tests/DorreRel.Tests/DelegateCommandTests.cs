/*
 * Tests DelegateCommand. Construction rejects a null action. Execute runs the action only when
 * there is no predicate or the predicate returns true, and otherwise throws without running it.
 * CanExecuteChanged fires only through OnCanExecuteChanged.
 */
using System;
using DorreRel.Utilities;
using Xunit;

namespace DorreRel.Tests
{
    public class DelegateCommandTests
    {
        [Fact]
        public void RefusesANullAction()
        {
            var error = Assert.Throws<ArgumentNullException>(() => new DelegateCommand(null));
            Assert.Equal("execute", error.ParamName);
        }

        [Fact]
        public void ExecuteRunsTheActionWithoutAPredicateOrWhenItHolds()
        {
            int runs = 0;
            new DelegateCommand(() => runs++).Execute(null);
            new DelegateCommand(() => runs++, () => true).Execute(null);
            Assert.Equal(2, runs);
        }

        [Fact]
        public void ExecuteThrowsAndSkipsTheActionWhenThePredicateFails()
        {
            int runs = 0;
            var command = new DelegateCommand(() => runs++, () => false);
            Assert.False(command.CanExecute(null));
            Assert.Throws<InvalidOperationException>(() => command.Execute(null));
            Assert.Equal(0, runs);
        }

        [Fact]
        public void OnCanExecuteChangedRaisesTheEventOnlyWhenAsked()
        {
            var command = new DelegateCommand(() => { });
            // Raising the event while no one is subscribed must not throw.
            command.OnCanExecuteChanged();
            object sender = null;
            command.CanExecuteChanged += (s, e) => sender = s;
            // Subscribing alone raises nothing. The sender stays null until the next explicit
            // call.
            Assert.Null(sender);
            command.OnCanExecuteChanged();
            Assert.Same(command, sender);
        }
    }
}
