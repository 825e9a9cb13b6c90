/*
 * Row view model identified by ObjectId. BouwObject and Naam are not stored; they are looked up
 * through BouwObjectDiensten with that Guid on every read.
 */
using GalaSoft.MvvmLight;
using System;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;

namespace JalviRix.ViewModel.Items
{
    public class OpbouwRegelViewModel : VullenViewModelBase
    {

        public Guid ObjectId { get; set; }


        public BouwObject BouwObject
        {
            get
            {
                return BouwObjectDiensten.MaakOfZoekViaGuid(ObjectId);
            }
        }


        public string Naam
        {
            get
            {
                return BouwObjectDiensten.GeefBouwObjectNaamViaGuid(ObjectId);
            }
        }
    }
}
