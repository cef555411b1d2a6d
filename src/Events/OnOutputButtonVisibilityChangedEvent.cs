/*
 * Pub-sub event carrying a Visibility, sent Visible by the Vector One screen.
 */
using System.Windows;
using Prism.Events;

namespace Configurator.Events
{
    public class OnOutputButtonVisibilityChangedEvent : PubSubEvent<Visibility>
    {
    }
}
