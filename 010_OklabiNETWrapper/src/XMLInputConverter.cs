/*
 * Creates an XMLEingabeKonverter from the input's DateiEingabe and releases it through Vernichte
 * on Dispose, so wrap instances in a using block.
 */
using Oklabi_NET;
using System;

namespace Oklabi.NET.Wrapper
{
    public class XMLInputConverter : IDisposable
    {

        public XMLEingabeKonverter OkstraConveter { get; set; }
        public XMLInputConverter(InputData inputData)
        {
            OkstraConveter = XMLEingabeKonverter.Erzeuge(inputData.DateiEingabe);
        }

        public void Dispose()
        {
            OkstraConveter.Vernichte();
        }
    }
}
