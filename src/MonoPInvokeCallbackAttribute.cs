/*
 * An attribute with no state; its constructor takes a Type and stores nothing.
 */
using UnityEngine;
using System;
using AOT;

public sealed class MonoPInvokeCallbackAttribute : Attribute {
	public MonoPInvokeCallbackAttribute(Type type) { }
}
