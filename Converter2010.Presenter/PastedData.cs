/*
 * Immutable bundle of a pasted string together with a DataBindingLocation and an IRule, all set
 * only in the constructor.
 */
using Converter2010.Core;
using Converter2010.Presenter.Interfaces;

namespace Converter2010.Presenter
{
    public class PastedData
    {
        public string Data { get; private set; }
        public DataBindingLocation BindingLocation { get; private set;}
        public IRule Rule { get; private set; }

        public PastedData(string data, DataBindingLocation bindingLocation, IRule rule)
        {
            Data = data;
            BindingLocation = bindingLocation;
            Rule = rule;
        }
    }
}
