// Stand-in for the game's API (TaleWorlds.ObjectSystem), written from the mod's calls; not the game's code.
using System.Collections.Generic;
using System.Linq;

namespace TaleWorlds.ObjectSystem
{
    public class MBObjectBase
    {
        public string StringId { get; set; }
    }

    public class MBObjectManager
    {
        private readonly List<MBObjectBase> _objects = new List<MBObjectBase>();

        public static MBObjectManager Instance { get; internal set; }

        public T CreateObject<T>(string stringId) where T : MBObjectBase, new()
        {
            T obj = new T { StringId = stringId };
            _objects.Add(obj);
            return obj;
        }

        public T GetObject<T>(string stringId) where T : MBObjectBase => _objects.OfType<T>().FirstOrDefault(x => x.StringId == stringId);

        public List<T> GetObjectTypeList<T>() where T : MBObjectBase => _objects.OfType<T>().ToList();
    }
}
