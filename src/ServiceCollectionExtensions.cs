/*
 * Registers the worklog repository and service as scoped, so within one scope the service receives
 * that scope's repository instance.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace GALREVAN.ProjectManagement.Business;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection RegisterProjectManagementWorklogServiceComponents(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddScoped<IWorklogRepository, WorklogRepository>();
        services.AddScoped<IWorklogService, WorklogService>();
        return services;
    }
}
