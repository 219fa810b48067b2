/*
 * Builds an AutoMapper mapper from two mapping profiles, constructing the configuration on a
 * thread-pool thread so the caller can await it.
 */
using AutoMapper;
using System.Threading.Tasks;

namespace DalvoZo.Core.Mapping
{
    public sealed class MapperConfiguration
    {
        public static async Task<IMapper> CreateMapperAsync()
        {
            // The name is fully qualified because the unqualified name would resolve to this
            // enclosing class.
            var configuration = await Task.Run(() => new AutoMapper.MapperConfiguration(expression =>
            {
                expression.AddProfile<DomainToModelMappingProfile>();
                expression.AddProfile<ModelToDomainMappingProfile>();
            }));

            return configuration.CreateMapper();
        }
    }
}
