using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only holds lines of text for other scripts and has no behaviour of its own.
/// </summary>
public class StringContainer : MonoBehaviour
{
    [TextArea]
    public List<string> strings;
}
