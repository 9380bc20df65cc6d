using System;

/// <summary>
/// Represent type of movie event handler.
/// </summary>
/// <typeparam name="TEventArgs">Type of movie event arguments.</typeparam>
/// <param name="sender">Movie that send event.</param>
/// <param name="e">Type of event arguments. Default is <see cref="System.EventArgs">EventArgs</see></param>
public delegate void MovieEventHandler<TEventArgs>(Movie sender, TEventArgs e) where TEventArgs : EventArgs;
