/*
 * Pairs a property type's id with its name, both as strings.
 */
namespace Grid_API.DTO
{
    public class PropertyTypeDTO
    {
        public string PropertyTypeId { get; set; }
        public string PropertyTypeName { get; set; }
    }
}
