using System;
using System.Collections.Generic;
using WindowsCommon.EngineInterface.Interfaces;

namespace WindowsCommon.EngineInterface
{
    // the hub every view reads and writes engine values through
    public class ParamValueServer
    {
        static readonly ParamValueServer _instance = new ParamValueServer();
        public static ParamValueServer Instance
        {
            get { return _instance; }
        }

        private readonly object storeLock = new object();
        private Dictionary<(string, string), object> values = new Dictionary<(string, string), object>();
        private List<ParamValueContainerInterface> containers = new List<ParamValueContainerInterface>();

        ParamValueServer() // private constructor
        {
        }

        public void initialize()
        {
        }

        public void start()
        {
        }

        public void shutDown()
        {
        }

        public void register(ParamValueContainerInterface container)
        {
            container.getParamDefs();

            lock (storeLock)
            {
                if (!containers.Contains(container))
                    containers.Add(container);
            }

            container.processPostRegistration();
            container.updateValuesFromEngine();
        }

        public void unregisterContainer(ParamValueContainerInterface container)
        {
            lock (storeLock)
            {
                containers.Remove(container);
            }
        }

        public void unregisterContainer(string groupID, string paramID, string uniqueIdentifier)
        {
            lock (storeLock)
            {
                containers.RemoveAll(container => container.getUniqueIdentifier() == uniqueIdentifier);
            }
        }

        public object getEngineValue(string groupID, string paramID, object defaultValue)
        {
            lock (storeLock)
            {
                object value;
                return values.TryGetValue((groupID, paramID), out value) ? value : defaultValue;
            }
        }

        public bool getBoolParamValue(string groupID, string paramID)
        {
            return getEngineValue(groupID, paramID, false) is bool value && value;
        }

        public int getIntParamValue(string groupID, string paramID)
        {
            return getEngineValue(groupID, paramID, 0) is int value ? value : 0;
        }

        public string getStringParamValue(string groupID, string paramID)
        {
            return getEngineValue(groupID, paramID, "") as string ?? "";
        }

        public Dictionary<string, object> getDictionaryParamValue(string groupID, string paramID)
        {
            return getEngineValue(groupID, paramID, null) as Dictionary<string, object> ?? new Dictionary<string, object>();
        }

        public EngineInterfaceError setBoolParamValue(string groupID, string paramID, bool value)
        {
            return setParamValue(groupID, paramID, value);
        }

        public EngineInterfaceError setIntParamValue(string groupID, string paramID, int value)
        {
            return setParamValue(groupID, paramID, value);
        }

        public EngineInterfaceError setFloatParamValue(string groupID, string paramID, float value)
        {
            return setParamValue(groupID, paramID, value);
        }

        public EngineInterfaceError setStringParamValue(string groupID, string paramID, string value)
        {
            return setParamValue(groupID, paramID, value);
        }

        public EngineInterfaceError setDictionaryParamValue(string groupID, string paramID, Dictionary<string, object> value)
        {
            return setParamValue(groupID, paramID, value);
        }

        private EngineInterfaceError setParamValue(string groupID, string paramID, object value)
        {
            store(groupID, paramID, value);
            notifyContainers(groupID, paramID, value, false);
            return EngineInterfaceError.success;
        }

        private void store(string groupID, string paramID, object value)
        {
            lock (storeLock)
            {
                values[(groupID, paramID)] = value;
            }
        }

        // hands the value to every registered container that lists the pair; never while holding the lock
        private void notifyContainers(string groupID, string paramID, object value, bool deviceTriggered)
        {
            List<ParamValueContainerInterface> observers;
            lock (storeLock)
            {
                observers = new List<ParamValueContainerInterface>(containers);
            }

            foreach (var container in observers)
            {
                if (container.getParamDefs().Contains((groupID, paramID)))
                    container.setParamValue(groupID, paramID, value, deviceTriggered);
            }
        }
    }
}
