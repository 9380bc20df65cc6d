using System;

/// <summary>
/// Represents a parameterless method that returns value.
/// </summary>
/// <typeparam name="TResult">The type of the return value of the method that this delegate encapsulates.</typeparam>
/// <returns>The return value of the method that this delegate encapsulates.</returns>
public delegate TResult Func<out TResult>();

/// <summary>
/// Represent delegate that represent method that takes one arguments and returns value.
/// </summary>
/// <typeparam name="T">The type of method argument.</typeparam>
/// <typeparam name="TResult">The type of return value.</typeparam>
/// <param name="arg">First method argument. By <see cref="T"/> type.</param>
/// <returns>Result of function of type <see cref="TResult"/>.</returns>
public delegate TResult Func<in T, out TResult>(T arg);
