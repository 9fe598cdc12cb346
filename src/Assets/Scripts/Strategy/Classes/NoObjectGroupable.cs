/*
 * Group stub: ObjectGroup always reads Undefined and drops writes, while ObjectType stores
 * normally.
 */
using Assets.Scripts.Shared;

namespace Assets.Scripts.Strategy.Classes
{
    public class NoObjectGroupable : IObjectGroupable
    {
        public ObjectGroupEnum ObjectGroup
		{
			get { return ObjectGroupEnum.Undefined; }
			set { }
		}
		public ObjectTypeEnum ObjectType { get; set; }		
	}
}
