/*
 * Holds a VectorOne device configuration: its number, its addresses and configs, and a filtered
 * view of the addresses for display. The Addresses setter binds the collection into
 * AddressesViewSource, whose Filter handler accepts an address by combining FilterIndex (all,
 * checked, unchecked, with or without detectors) with a group match taken from GroupIndex.
 * Changing either index pushes every address through an edit and commit on the view, so live
 * filtering checks it again with the new setting. Clear blanks the stored data of every address
 * while keeping the address objects themselves.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Newtonsoft.Json;
using Prism.Mvvm;

namespace Configurator.Models
{
    public class VectorOneConfiguration : Configuration, IConfiguration
    {
        protected string _number;
        public string Number { get => _number; set => SetProperty(ref _number, value); }

        protected ObservableCollection<VectorOneAbstractAddress> _addresses;
        public ObservableCollection<VectorOneAbstractAddress> Addresses
        {
            get => _addresses;
            set
            {
                SetProperty(ref _addresses, value);
                // The view is pointed at the collection on every assignment, so replacing
                // Addresses, for example after deserialization, keeps the filtered view in step
                // with it.
                AddressesViewSource.Source = Addresses;
            }
        }

        [JsonIgnore] protected int _filterIndex;
        [JsonIgnore]
        public int FilterIndex
        {
            get => _filterIndex;
            set
            {
                SetProperty(ref _filterIndex, value);
                // There is nothing to refresh before Addresses has been assigned. The source is
                // copied into a List before iterating, and each EditItem/CommitEdit pair makes the
                // live-filtering view run OnAddressesViewSourceFilter again for that item with the
                // new index.
                if (AddressesViewSource.Source == null) return;
                new List<VectorOneAbstractAddress>((ObservableCollection<VectorOneAbstractAddress>)AddressesViewSource.Source).ForEach(x =>
                {
                    ((IEditableCollectionView)AddressesViewSource.View).EditItem(x);
                    ((IEditableCollectionView)AddressesViewSource.View).CommitEdit();
                });
            }
        }

        /// <summary>
        /// Defaults to the all-groups label, which the filter treats as matching every address. Any
        /// other value must be at least nine characters long, since its character at index 8 is
        /// compared with the first character of an address.
        /// </summary>
        [JsonIgnore] protected string _groupIndex = "Всі групи";
        [JsonIgnore]
        public string GroupIndex
        {
            get => _groupIndex;
            set
            {
                SetProperty(ref _groupIndex, value);
                // Same refresh as in FilterIndex, so a new group choice is applied to the items
                // already in the view.
                if (AddressesViewSource.Source == null) return;
                new List<VectorOneAbstractAddress>((ObservableCollection<VectorOneAbstractAddress>)AddressesViewSource.Source).ForEach(x =>
                {
                    ((IEditableCollectionView)AddressesViewSource.View).EditItem(x);
                    ((IEditableCollectionView)AddressesViewSource.View).CommitEdit();
                });
            }
        }

        protected ObservableCollection<VectorOneConfig> _configs;
        public ObservableCollection<VectorOneConfig> Configs { get => _configs; set => SetProperty(ref _configs, value); }

        protected CollectionViewSource _addressesViewSource;
        [JsonIgnore] public CollectionViewSource AddressesViewSource { get => _addressesViewSource; set => SetProperty(ref _addressesViewSource, value); }

        public VectorOneConfiguration()
        {
            // The filter is attached here, before deserialization or callers can assign Addresses,
            // so the first view built from a Source is already filtered.
            AddressesViewSource = new CollectionViewSource { IsLiveFilteringRequested = true };
            AddressesViewSource.Filter += OnAddressesViewSourceFilter;
            Type = "vectorone";
            DeviceType = typeof(VectorOne);
        }

        /// <summary>
        /// Each case first tests the address against the chosen mode and then against the group. An
        /// address passes the group test when the character at index 8 of GroupIndex equals the
        /// first character of its Address, or when GroupIndex is the all-groups label. Example:
        /// with FilterIndex 1, an unchecked address is rejected without looking at the group. A
        /// FilterIndex outside 0–4 leaves e.Accepted at its default.
        /// </summary>
        private void OnAddressesViewSourceFilter(object sender, FilterEventArgs e)
        {
            switch (FilterIndex)
            {
                case 0: // Все адреса
                    // The index-8 character is read before the all-groups comparison, so even the
                    // default label is indexed; it is exactly nine characters long, so index 8
                    // exists.
                    if (GroupIndex.Substring(8, 1)[0] == ((VectorOneAbstractAddress)e.Item).Address[0] || string.Equals(GroupIndex, "Всі групи"))
                    {
                        e.Accepted = true;
                    }
                    else e.Accepted = false;
                    break;
                case 1: // Активные адреса
                    if (((VectorOneAbstractAddress)e.Item).IsChecked)
                    {
                        if (GroupIndex.Substring(8, 1)[0] ==((VectorOneAbstractAddress) e.Item).Address[0] || string.Equals(GroupIndex, "Всі групи"))
                        {
                            e.Accepted = true;
                        }
                        else e.Accepted = false;
                    }
                    else e.Accepted = false;
                    break;
                case 2: // Неактивные адреса
                    if (!((VectorOneAbstractAddress)e.Item).IsChecked)
                    {
                        if (GroupIndex.Substring(8, 1)[0] == ((VectorOneAbstractAddress)e.Item).Address[0] || string.Equals(GroupIndex, "Всі групи"))
                        {
                            e.Accepted = true;
                        }
                        else e.Accepted = false;
                    }
                    else e.Accepted = false;
                    break;
                case 3: // Адреса детекторов
                    // Detector addresses are those whose Line exists and has a non-null Detectors
                    // collection; an address with a null Line falls into case 4.
                    if (((VectorOneAbstractAddress)e.Item).Line?.Detectors != null)
                    {
                        if (GroupIndex.Substring(8, 1)[0] == ((VectorOneAbstractAddress)e.Item).Address[0] || string.Equals(GroupIndex, "Всі групи"))
                        {
                            e.Accepted = true;
                        }
                        else e.Accepted = false;
                    }
                    else e.Accepted = false;
                    break;
                case 4: // НЕ Адреса детекторов
                    if (((VectorOneAbstractAddress)e.Item).Line?.Detectors == null)
                    {
                        if (GroupIndex.Substring(8, 1)[0] == ((VectorOneAbstractAddress)e.Item).Address[0] || string.Equals(GroupIndex, "Всі групи"))
                        {
                            e.Accepted = true;
                        }
                        else e.Accepted = false;
                    }
                    else e.Accepted = false;
                    break;
            }
        }

        /// <summary>
        /// Resets the number to "01" and wipes user data on every existing address: the check is
        /// cleared, and key data, all four line texts and detector data are emptied. Addresses must
        /// already be assigned.
        /// </summary>
        public void Clear()
        {
            Number = "01";
            Addresses.ToList().ForEach(x =>
            {
                x.IsChecked = false;
                if (x.Key != null) x.Key.Data = string.Empty;
                // Addresses without a Line only get their check and key data cleared.
                if (x.Line == null) return;
                x.Line.Line0 = string.Empty;
                x.Line.Line1 = string.Empty;
                x.Line.Line2 = string.Empty;
                x.Line.Line3 = string.Empty;
                if (x.Line.Detectors != null) x.Line.Detectors.ToList().ForEach(y => { y.Data = string.Empty; });
            });
            AddressesViewSource.Source = Addresses;
        }
    }
}
