/*
 * Prism pub-sub event whose payload is a Visibility value.
 */
using System.Windows;
using Prism.Events;

namespace Configurator.Events
{
    public class OnOutputVisibilityChangedEvent : PubSubEvent<Visibility>
    {
    }
}
