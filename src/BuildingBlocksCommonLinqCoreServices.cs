/*
 * Registers the default Dynamic LINQ parsing configuration as a singleton and returns the same
 * collection for chaining.
 */
using System.Linq.Dynamic.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace BuildingBlocks.CommonLinq.Core.Services;

public static class BuildingBlocksCommonLinqCoreServices
{
    public static IServiceCollection AddCommonLinqExpression(this IServiceCollection services)
    {
        // TryAdd keeps any ParsingConfig registered earlier, so a custom configuration added first
        // wins.
        services.TryAddSingleton(ParsingConfig.Default);
        return services;
    }
}
