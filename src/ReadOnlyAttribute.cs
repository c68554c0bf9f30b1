/*
 * Marker attribute for fields; it holds no data and takes no arguments.
 */
using UnityEngine;

 
public class ReadOnlyAttribute : PropertyAttribute
{
	public ReadOnlyAttribute(){}
}
