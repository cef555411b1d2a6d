/*
 * Visibility event that VectorOneViewModel publishes as Visible on each visit.
 */
using System.Windows;
using Prism.Events;

namespace Configurator.Events
{
    public class OnLeftMenuVisibilityChangedEvent : PubSubEvent<Visibility>
    {
    }
}
