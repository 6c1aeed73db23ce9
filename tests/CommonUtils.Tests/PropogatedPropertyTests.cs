/*
 * Tests how PropogatedPropertyBase passes child PropertyChanged events up the chain, prefixing
 * each event's property name with the sending type's name. Node exposes the base's protected
 * hooks: Watch subscribes the forwarding handler to a child, and Raise fires the node's own event.
 * Record collects every event it sees as "SenderType.Property". The second test checks that
 * ObservableDictionary forwards events only from values it still holds.
 */
using CommonUtils.Wpf;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xunit;

namespace CommonUtils.Tests
{
    public class PropogatedPropertyTests
    {
        private class Item : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            public void Raise(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private class Node : PropogatedPropertyBase
        {
            /// <summary>
            /// Subscribing the base's handler to a child is what makes this node re-raise the
            /// child's events under a prefixed name.
            /// </summary>
            public void Watch(INotifyPropertyChanged child) => child.PropertyChanged += OnPropogatedPropertyChangedEvent;
            public void Raise(string name) => OnPropertyChanged(name);
        }

        private static List<string> Record(INotifyPropertyChanged source)
        {
            var names = new List<string>();
            source.PropertyChanged += (sender, e) => names.Add(sender.GetType().Name + "." + e.PropertyName);
            return names;
        }

        [Fact]
        public void ChildChange_ReachesEachLevelUnderDottedName()
        {
            var model = new Node();
            var window = new Node();
            window.Watch(model);
            List<string> names = Record(window);

            model.Raise("State");

            // The model raises "State" and the window re-raises it as "Node.State". The recorder
            // then prepends the sender type, the window's Node, which gives "Node.Node.State".
            Assert.Equal(new[] { "Node.Node.State" }, names);
        }

        [Fact]
        public void ObservableDictionary_PassesOnValueChangesWhileHeld_InInsertionOrder()
        {
            var dictionary = new ObservableDictionary<string, Item>();
            var first = new Item();
            var bundle = new Node();
            bundle.Watch(dictionary);
            List<string> names = Record(bundle);

            dictionary.Add("z", first);
            dictionary.Add("a", new Item());
            first.Raise("ActionState");

            Assert.Equal(new[] { "z", "a" }, dictionary.Select(entry => entry.Key));
            // Value events pass through the dictionary under the item type name, and the generic
            // dictionary's Type.Name includes the arity suffix "`2".
            Assert.Contains("Node.ObservableDictionary`2.Item.ActionState", names);
            Assert.Contains("Node.ObservableDictionary`2.Count", names);

            // Once the dictionary is cleared, an event from the removed item no longer reaches the
            // bundle, so the dictionary unsubscribes from values it drops.
            dictionary.Clear();
            names.Clear();
            first.Raise("ActionState");

            Assert.Empty(names);
            Assert.False(dictionary.ContainsKey("z"));
        }
    }
}
