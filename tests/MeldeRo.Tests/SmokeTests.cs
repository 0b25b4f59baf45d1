using MeldeRo.Application.Abstractions.Services;
using Microsoft.EntityFrameworkCore;

namespace MeldeRo.Tests;

public class SmokeTests : SyncTestBase
{
    [Fact]
    public async Task Taxes()
    {
        await Get<ITaxService>().ImportAsync();
        Assert.Equal(3, await Db.Taxes.CountAsync());
    }
}
