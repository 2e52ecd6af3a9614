/*
 * Registers a Dynamic LINQ parsing configuration with parameterized names enabled.
 */
using System.Linq.Dynamic.Core;
using Microsoft.Extensions.DependencyInjection;

namespace BuildingBlocks.CommonLinq.SqlServer;

public static class BuildingBlocksCommonLinqSqlServer
{
    public static IServiceCollection AddCommonLinqSqlServerExpression(this IServiceCollection services)
    {
        // AddSingleton adds even when a ParsingConfig already exists, and the last registration is
        // the one resolved.
        return services.AddSingleton(new ParsingConfig { UseParameterizedNamesInDynamicQuery = true });
    }
}
