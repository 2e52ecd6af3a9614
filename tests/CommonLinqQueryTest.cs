/*
 * Runs an in-memory end-to-end check: a test-server host exposes a keyed Orders set over gRPC, and
 * a separate client container queries it and compares the JSON reply.
 */
#:sdk Microsoft.NET.Sdk.Web
#:project ../src/BuildingBlocks.CommonLinq.csproj
#:package Microsoft.AspNetCore.TestHost@10.0.15
#:property PublishAot=false
using BuildingBlocks.CommonLinq;
using BuildingBlocks.CommonLinq.DependencyInjection;
using BuildingBlocks.CommonLinq.GrpcClient;
using Microsoft.AspNetCore.TestHost;

var builder = WebApplication.CreateBuilder();
builder.WebHost.UseTestServer();
// Each scope gets a fresh two-order array, and this key must match the EntitySet the client sends.
builder.Services.AddKeyedScoped<IQueryable>("Orders", (_, _) => new[] { new Order(1, 10), new Order(2, 30) }.AsQueryable());
builder.AddDefaultCommonLinqExpression();
var app = builder.Build();
await app.UseDefaultCommonLinqExpressionAsync();
app.MapDefaultCommonLinqExpressionGrpcServices();
await app.StartAsync();
var server = app.GetTestServer();

var services = new ServiceCollection();
services.AddCommonLinqExpressionGrpcClient<Order>("orders", (collection, name) =>
{
    // Sends the client's HTTP traffic through the test server's handler, so no real socket is
    // used.
    collection.AddGrpcClient<GenericCommonLinqQueryGrpcClientService<Order>>(name, options => options.Address = server.BaseAddress)
        .ConfigurePrimaryHttpMessageHandler(server.CreateHandler);
    return collection;
});
// The client key "orders" is separate from the server's "Orders" entity set.
var client = services.BuildServiceProvider().GetRequiredKeyedService<ICommonLinqQueryGrpcClientService>("orders");
var reply = await client.QueryAsync(new QueryRequest { EntitySet = "Orders", Predicate = "Total > 20" }, new());
// Only order 2 has Total above 20, and the exact string also fixes property order and casing.
if (reply.Json != """[{"Id":2,"Total":30}]""") throw new Exception(reply.ToString());
Console.WriteLine("1 passed, 0 failed");

record Order(int Id, int Total);
