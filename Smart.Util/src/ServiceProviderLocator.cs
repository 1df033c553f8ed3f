/*
 * Holds one process-wide IServiceProvider that Initialize sets and Provider exposes.
 */
using System;

namespace Smart.Util;

public static class ServiceProviderLocator
{
	public static IServiceProvider Provider { get; private set; }

	public static void Initialize(IServiceProvider serviceProvider)
	{
		Provider = serviceProvider;
	}
}
