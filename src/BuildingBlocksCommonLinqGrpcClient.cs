/*
 * Exposes the generated gRPC query client through an interface, so callers resolve it without
 * naming the generated type.
 */
using Grpc.Core;

namespace BuildingBlocks.CommonLinq.GrpcClient;

public interface ICommonLinqQueryGrpcClientService
{
    AsyncUnaryCall<QueryReply> QueryAsync(QueryRequest request, CallOptions options);
}

/// <summary>
/// The inherited generated method satisfies QueryAsync.
/// </summary>
public class GenericCommonLinqQueryGrpcClientService<TModule>(CallInvoker callInvoker)
    : CommonLinqQueryService.CommonLinqQueryServiceClient(callInvoker), ICommonLinqQueryGrpcClientService;
