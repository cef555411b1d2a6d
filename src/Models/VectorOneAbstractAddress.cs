/*
 * Holds an address entry with its line, key and checked flag, raising change notifications through
 * SetProperty, and supports undoable editing: BeginEdit snapshots the values into a separate
 * instance, CancelEdit restores them, and EndEdit discards the snapshot.
 */
using Prism.Mvvm;
using System.ComponentModel;

namespace Configurator.Models
{
   public class VectorOneAbstractAddress : BindableBase, IEditableObject
   {
      protected string _address;

      public string Address
      {
         get { return _address; }
         set { SetProperty(ref _address, value); }
      }

      protected VectorOneLine _line;

      public VectorOneLine Line
      {
         get { return _line; }
         set { SetProperty(ref _line, value); }
      }

      protected VectorOneKey _key;

      public VectorOneKey Key
      {
         get { return _key; }
         set
         {
            SetProperty(ref _key, value);
            // Setting Key writes the current Address into the key's AbstractAddress, but a later
            // Address change does not update the key.
            if (value != null)
            {
               value.AbstractAddress = Address;
            }
         }
      }



      protected bool _isChecked;

      public bool IsChecked
      {
         get { return _isChecked; }
         set { SetProperty(ref _isChecked, value); }
      }

      public VectorOneAbstractAddress()
      {
      }

      private bool _isInEditMode;

      public bool IsInEditMode
      {
         get { return _isInEditMode; }
         set
         {
            if (_isInEditMode != value)
            {
               _isInEditMode = value;
               RaisePropertyChanged("IsInEditMode");
            }
         }
      }

      public VectorOneAbstractAddress _cachedCopy;

      public void BeginEdit()
      {
         _cachedCopy = new VectorOneAbstractAddress();
         _cachedCopy.Address = Address;
         _cachedCopy.IsChecked = IsChecked;
         // The key is shared, not cloned, so an in-place change to the key object is not undone by
         // CancelEdit.
         _cachedCopy.Key = Key;
         _cachedCopy.Line = Line;
         IsInEditMode = true;
      }

      public void EndEdit()
      {
         _cachedCopy = null;
         IsInEditMode = false;
      }

      public void CancelEdit()
      {
         // Without a prior BeginEdit there is no snapshot, so cancelling only leaves edit mode.
         if(_cachedCopy != null)
         {
            Address = _cachedCopy.Address;
            IsChecked = _cachedCopy.IsChecked;
            // Address is restored first so that this Key assignment writes the restored address
            // into the key.
            Key = _cachedCopy.Key;
            Line = _cachedCopy.Line;
         }
         _cachedCopy = null;
         IsInEditMode = false;
      }
   }
}
