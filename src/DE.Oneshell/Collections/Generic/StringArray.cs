using System.Collections.Generic;

namespace DE.Oneshell.Collections.Generic
{
    /// <summary>
    /// Eine geordnete Liste von Zeichenketten.
    /// </summary>
    public class StringArray : List<string>
    {
    }
}
