/*
 * Registers the services that serve LINQ query expressions over gRPC, and the clients that call
 * them. On the server, AddDefaultCommonLinqExpression registers gRPC plus the SQL Server and core
 * expression services. MapDefaultCommonLinqExpressionGrpcServices then exposes
 * CommonLinqQueryServiceServer as an endpoint. On the client, a caller-supplied registrar
 * registers a module-typed client, which is re-exposed under its name as a keyed
 * ICommonLinqQueryGrpcClientService.
 */
using System.Threading.Tasks;
using BuildingBlocks.CommonLinq.Core.Services;
using BuildingBlocks.CommonLinq.GrpcClient;
using BuildingBlocks.CommonLinq.GrpcServer;
using BuildingBlocks.CommonLinq.SqlServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace BuildingBlocks.CommonLinq.DependencyInjection;

/// <summary>
/// Receives the service collection and client name and decides how the concrete client type is
/// registered.
/// </summary>
public delegate IServiceCollection CustomGrpcClientRegistrar<TClient>(
    IServiceCollection services,
    string grpcClientName)
    where TClient : class;

public static class BuildingBlocksCommonLinqDependencyInjection
{
    public static void AddDefaultCommonLinqExpression(
        this IHostApplicationBuilder builder
    )
    {
        builder.Services.AddGrpc();
        builder.Services.AddCommonLinqSqlServerExpression();
        builder.Services.AddCommonLinqExpression();
    }

    public static Task UseDefaultCommonLinqExpressionAsync(this IApplicationBuilder app)
    {
        return Task.CompletedTask;
    }

    public static IEndpointRouteBuilder MapDefaultCommonLinqExpressionGrpcServices(
        this IEndpointRouteBuilder app)
    {
        app.MapGrpcService<CommonLinqQueryServiceServer>();
        return app;
    }

    public static void AddCommonLinqExpressionGrpcClient<TModule>(
        this IServiceCollection services,
        string grpcClientName,
        CustomGrpcClientRegistrar<GenericCommonLinqQueryGrpcClientService<TModule>>
            customGrpcClientRegistrar
    )
    {
        // The registrar must register GenericCommonLinqQueryGrpcClientService<TModule>, because
        // the keyed factory resolves it with GetRequiredService, which throws when it is absent.
        customGrpcClientRegistrar(services, grpcClientName);
        // Keyed by grpcClientName, so registering "orders" lets consumers resolve the keyed
        // service "orders".
        services.AddKeyedTransient<ICommonLinqQueryGrpcClientService>(
            grpcClientName,
            (sp, key) => sp.GetRequiredService<GenericCommonLinqQueryGrpcClientService<TModule>>());
    }
}
