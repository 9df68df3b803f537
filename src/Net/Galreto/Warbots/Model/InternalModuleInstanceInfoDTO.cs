/*
 * Holds a module id, an instance id, a power value, an active flag and a Clazz string.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class InternalModuleInstanceInfoDTO
  {
    public string ModuleId;
    public string InstanceId;
    public int Power;
    public bool Active;
    public string Clazz;
  }
}
