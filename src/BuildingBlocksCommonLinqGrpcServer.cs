/*
 * Serves the query RPC by resolving an IQueryable keyed by the request's entity set, filtering it
 * with a Dynamic LINQ predicate string, and returning the matches as JSON.
 */
using System;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Text.Json;
using System.Threading.Tasks;
using Grpc.Core;
using Microsoft.Extensions.DependencyInjection;

namespace BuildingBlocks.CommonLinq.GrpcServer;

public class CommonLinqQueryServiceServer(IServiceProvider serviceProvider, ParsingConfig parsingConfig)
    : CommonLinqQueryService.CommonLinqQueryServiceBase
{
    public override Task<QueryReply> Query(QueryRequest request, ServerCallContext context)
    {
        // Throws if nothing is registered under that entity set name.
        var set = serviceProvider.GetRequiredKeyedService<IQueryable>(request.EntitySet);
        // Serialize enumerates the query, so the predicate runs here.
        var json = JsonSerializer.Serialize(set.Where(parsingConfig, request.Predicate));
        return Task.FromResult(new QueryReply { Json = json });
    }
}
