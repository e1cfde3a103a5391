using UnityEngine;

/// <summary>
/// Names the field whose value is shown as each array element's title.
/// </summary>
public class ArrayElementTitleAttribute : PropertyAttribute
{
    public string Varname; //Name of the member variable to use as its title
    public ArrayElementTitleAttribute(string ElementTitleVar)
    {
        Varname = ElementTitleVar;
    }
}
