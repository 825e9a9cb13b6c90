/*
 * Extension helpers read and write a DhInstantie property value by its Guid through
 * Items[propertyId].Waarde. The untyped Get returns the value as it is.
 */
using System;
using LorsaLin;
using DhObject;

namespace DhGebouwModel.Grid
{
    public static class InstanceExtensions
    {
        public static object Get(this DhInstantie instance, Guid propertyId)
        {
            return instance.Items[propertyId].Waarde;
        }

        public static T Get<T>(this DhInstantie instance, Guid propertyId)
        {
            // A null value fails the `is T` test as well, so the generic Get throws DhException
            // for null even when T is a reference type.
            if (instance.Items[propertyId].Waarde is T)
            {
                return (T) instance.Items[propertyId].Waarde;
            }

            throw new DhException($"Property value with id {propertyId} is not of type {typeof(T).Name}");
        }

        public static bool Set(this DhInstantie instance, Guid propertyId, object value)
        {
            //sometimes some properties are not defined on the instance
            if (instance.Items[propertyId] == null)
                return false;

            instance.Items[propertyId].Waarde = value;
            // Marking the item changed after storing the value is what distinguishes Set from a
            // plain assignment to Waarde.
            instance.Items[propertyId].WijzigStatus = eWijzigStatus.DhGewijzigd;
            return true;
        }
    }
}
