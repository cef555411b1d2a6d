/*
 * Output log text, shared as a singleton; AddLine appends one line ending in the platform newline,
 * and each append raises a change for Text.
 */
using System;
using Prism.Mvvm;

namespace Configurator.Services
{
    /// <summary>
    /// The text of the output log.
    /// </summary>
    public class OutputService : BindableBase
    {
        protected string _text = string.Empty;

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public void AddLine(string line)
        {
            Text += line + Environment.NewLine;
        }
    }
}
