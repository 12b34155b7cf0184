namespace KNmThemsBD.ServiceReference {
    using System;        
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmThemsWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKNmThemsWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmThemsWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmThemsWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmThemsWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmThemsWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmThemsWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmThemsWCF/AS_DataRequestResponse")]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmThemsWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmThemsWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmThemsWCF/AS_GetParams", ReplyAction="http://kactus/IKNmThemsWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmThemsWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmThemsWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmThemsWCF/AS_Execute", ReplyAction="http://kactus/IKNmThemsWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmThemsWCF/ProgramLogin", ReplyAction="http://kactus/IKNmThemsWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmThemsWCF/Generic", ReplyAction="http://kactus/IKNmThemsWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmThemsWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmThemsWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmThemsWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmThemsWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmThemsWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmThemsWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmThemsWCF/GenerarRMT", ReplyAction="http://kactus/IKNmThemsWCF/GenerarRMTResponse")]
        int GenerarRMT(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmThemsWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmThemsWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmThemsWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmThemsWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);

    }
}
