/*
 * Prism pub-sub event with a Visibility payload, published Visible by VectorOneViewModel.
 */
using System.Windows;
using Prism.Events;

namespace Configurator.Events
{
    public class OnHeadMenuVisibilityChangedEvent : PubSubEvent<Visibility>
    {
    }
}
