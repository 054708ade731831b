// The table adapter namespaces of the data layer, so code can name an adapter as DLMemberTableAdapters.X
// with only "using Drabezo.TorveNo.DataLayer;" in the file.
global using DLEmployeeTableAdapters = Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;
global using DLFitnessTableAdapters = Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;
global using DLGeneralTableAdapters = Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
global using DLLockerTableAdapters = Drabezo.TorveNo.DataLayer.DLLockerTableAdapters;
global using DLMemberTableAdapters = Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
global using DLPlannerTableAdapters = Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
global using DLPosTableAdapters = Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
global using DLSalesTableAdapters = Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
