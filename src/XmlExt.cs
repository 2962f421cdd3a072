using UnityEngine;
using System.Xml;

//EXTENSIONS METHODS FOR XML
internal static class XmlExt
{
	// ATTACHE AN ATTRIBUTE
	public static void AttachAttribute(this XmlDocument document, ref XmlNode node, string _attributeName, object _defaultValue)
	{
		// The value is stored as its ToString() text, so a null _defaultValue throws.
		XmlAttribute attribute = document.CreateAttribute(_attributeName);
		attribute.InnerText = _defaultValue.ToString();
		node.Attributes.Append(attribute);
	}

	// ATTACH A NEW NODE TO ROOT NODE
	public static void AttachNodeWithAttribute(this XmlDocument document, ref XmlNode rootNode,string _nodeName, string _attributeName, object _defaultValue)
	{
		// The new element gets one attribute and is appended last under rootNode. Neither ref
		// argument is reassigned.
		XmlNode node = document.CreateElement(_nodeName);
		AttachAttribute(document, ref node, _attributeName, _defaultValue);
		rootNode.AppendChild(node);
	}

	//SET AN ATTRIBUTE VALUE
	public static void SetValue(this XmlDocument document, string _attributeName, object _value)
	{
		// Works on the root element only. A missing attribute gives a null indexer result and a
		// NullReferenceException.
		document.DocumentElement.Attributes[_attributeName].Value = _value.ToString();
	}

	//SET A NODE VALUE
	public static void SetValue(this XmlDocument document, string _nodeName, string _attributeName, object _value)
	{
		// _nodeName is an XPath relative to the root element. A missing node or attribute throws.
		document.DocumentElement.SelectSingleNode(_nodeName).Attributes[_attributeName].Value =
			_value.ToString();
	}

	//GET A ATTRIBUTE VALUE
	public static string GetValue(this XmlDocument document,  string _attributeName)
	{
		return document.DocumentElement.Attributes[_attributeName].Value;
	}

	//GET A NODE VALUE
	public static string GetValue(this XmlDocument document, string _nodeName, string _attributeName)
	{
		// Throws in the same cases as the matching SetValue.
		return document.DocumentElement.SelectSingleNode(_nodeName).Attributes[_attributeName].Value;
	}

	// CHECK IS THE ATTRIBUTE EXISTS
	public static bool CheckAttribute(this XmlDocument document, string _nodeName, string _attributeName)
	{
		// _nodeName is the root element's own name or, as in SetValue, an XPath relative to it.
		XmlNode node = document.DocumentElement.Name == _nodeName ? document.DocumentElement : document.DocumentElement.SelectSingleNode(_nodeName);
		return node == null || node.Attributes[_attributeName] == null ? false : true;
	}
}
