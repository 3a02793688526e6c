/*
 * Exposes DummyData's shared agenda list to the page; each read returns the same list instance,
 * not a copy.
 */
using System.Collections.Generic;
using Prism.Mvvm;
using TorvoNex.Models.Academy;
using TorvoNex.Services;

namespace TorvoNex.ViewModels.Academy
{
    public class CBOAgendaPageViewModel : BindableBase
    {
        public List<CBOAgenda> Agendas => DummyData.CBOAgendas;
    }
}
