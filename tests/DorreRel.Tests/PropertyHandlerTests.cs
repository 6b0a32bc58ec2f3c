/*
 * Tests that PropertyHandler.OnPropertyChanged takes the property name from a lambda. A plain
 * member access, or one boxed to object, gives the member's name. A method call or null throws
 * once someone listens. With no listener, nothing is read or thrown.
 */
using System;
using System.Collections.Generic;
using DorreRel.Utilities;
using Xunit;

namespace DorreRel.Tests
{
    public class PropertyHandlerTests
    {
        private class Page : PropertyHandler
        {
            public string Title { get; set; }
            public bool Busy { get; set; }
            public string Describe() { return Title; }
        }

        private static List<string> Listen(Page page)
        {
            var names = new List<string>();
            page.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            return names;
        }

        [Fact]
        public void RaisesThePropertyNameForPlainAndBoxedProperties()
        {
            var page = new Page();
            var names = Listen(page);
            page.OnPropertyChanged(() => page.Title);
            // Busy is a bool, so a lambda typed as object wraps it in a Convert node that must be
            // looked through to reach the member.
            page.OnPropertyChanged<object>(() => page.Busy);
            Assert.Equal(new[] { "Title", "Busy" }, names);
        }

        [Fact]
        public void ReadsNoExpressionWhileNobodyListens()
        {
            var page = new Page();
            page.OnPropertyChanged(() => page.Describe());
            // Even null passes while the event has no subscriber.
            page.OnPropertyChanged<string>(null);
        }

        [Fact]
        public void RefusesExpressionsThatAreNotAMemberAccess()
        {
            var page = new Page();
            Listen(page);
            Assert.Throws<ArgumentNullException>(() => page.OnPropertyChanged<string>(null));
            Assert.Throws<ArgumentException>(() => page.OnPropertyChanged(() => page.Describe()));
            // Unwrapping the cast still leaves a method call, not a member access.
            Assert.Throws<ArgumentException>(() => page.OnPropertyChanged<object>(() => (object)page.Describe()));
        }
    }
}
