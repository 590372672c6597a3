using System.Collections.Generic;

namespace WindowsCommon.EngineInterface.Interfaces
{
    // an observer of engine values: the ParamValueServer hands it every change of the (groupID, paramID) pairs it lists
    public interface ParamValueContainerInterface
    {
        List<(string groupID, string paramID)> getParamDefs();

        object? getParamValue(string groupID, string paramID);

        string getUniqueIdentifier();

        void processPostRegistration();

        void sendValuesToEngine();

        void setEditState(ParamValueEditState editState);

        EngineInterfaceError setParamValue(string groupID, string paramID, object value, bool deviceTriggered);

        void updateValuesFromEngine();
    }
}
