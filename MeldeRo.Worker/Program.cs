using MeldeRo.Infrastructure;
using MeldeRo.Persistence;
using MeldeRo.Worker;

var builder = Host.CreateApplicationBuilder(args);
builder.Services.AddPersistenceServices(builder.Configuration);
builder.Services.AddInfrastructureServices(builder.Configuration);
builder.Services.AddHostedService<SyncWorker>();

builder.Build().Run();
