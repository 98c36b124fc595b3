// Stand-in for SimpleJson's JsonArray: a JSON array as a list.
using System.Collections.Generic;

namespace SimpleJson
{
    public class JsonArray : List<object>
    {
    }
}
