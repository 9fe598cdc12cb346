/*
 * Plain holder of an object's group and type, both freely settable.
 */
using Assets.Scripts.Shared;

namespace Assets.Scripts.Strategy.Classes
{
	public class ObjectGroupable : IObjectGroupable
	{
		public ObjectGroupEnum ObjectGroup { get; set; }
		public ObjectTypeEnum ObjectType { get; set; }		
	}
}
