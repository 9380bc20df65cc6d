using System;

/// <summary>
/// Represent type of mouse event handler.
/// </summary>
/// <typeparam name="TEventArgs">Type of mouse event arguments.</typeparam>
/// <param name="sender">Type of mouse responder that send event.</param>
/// <param name="e">Type of event arguments. Default is <see cref="System.EventArgs">EventArgs</see></param>
[Serializable]
public delegate void MouseEventHandler<TEventArgs>(MouseResponder sender, TEventArgs e) where TEventArgs : EventArgs;
