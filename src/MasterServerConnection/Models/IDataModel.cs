/*
 * Marks the classes and structs that the master server sends as payloads.
 */
namespace MasterServerConnection.Models
{
    public interface IDataModel
    {
    }
}
