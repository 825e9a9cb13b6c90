// Stands in for the NGit.Errors exceptions that 073's data projects catch, and the one the stand-in throws for an unknown object.
using System;

namespace NGit.Errors
{
    public class CheckoutConflictException : Exception
    {
        public CheckoutConflictException(string message) : base(message) { }
    }

    public class UnmergedPathException : Exception
    {
        public UnmergedPathException(string path) : base("Unmerged path: " + path) { }
    }

    public class MissingObjectException : Exception
    {
        public MissingObjectException(string id) : base("Missing object " + id) { }
    }
}
