using Autodesk.Revit.DB;

namespace Zenvavan.TalvaVel.Tools.Model.Parameter
{
    /// <summary>
    /// The parameters the tools read. The Cache* values are kept in each view's data, the others
    /// are shared parameters of the elements.
    /// </summary>
    public class ListOfParameters
    {
        public static ListOfParameters Get { get; } = new ListOfParameters();

        public ProjectParameter PageNumber { get; } = new ProjectParameter("b6d7e887-a5f8-4d46-b690-0688fb588cd3", "Page Number", ParameterType.Integer);
        public ProjectParameter RoomCodeRenewed { get; } = new ProjectParameter("40814ad6-f768-42c6-8fb0-d6030208a70c", "Room Code Renewed", ParameterType.Text);
        public ProjectParameter RoomCodeBefore { get; } = new ProjectParameter("f70b1391-d15c-4215-8d54-7f5762e61fe9", "Room Code Before", ParameterType.Text);
        public ProjectParameter ApartmentNumber { get; } = new ProjectParameter("c22c71b2-f979-4ab2-be1f-e4ee65d7a550", "Apartment Number", ParameterType.Text);
        public ProjectParameter IdNumber { get; } = new ProjectParameter("c8eaa8db-3e93-4d13-b90e-0461775fe96e", "Id Number", ParameterType.Text);
        public ProjectParameter OldFloorElevation { get; } = new ProjectParameter("b0b5c99b-05bf-4c81-bbdb-74496250d0d2", "Old Floor Elevation", ParameterType.Number);
        public ProjectParameter OptionalHeightLevel { get; } = new ProjectParameter("91adc38a-7c97-4d09-a059-2f5b1a9ac0ba", "Optional Height Level", ParameterType.Number);
        public ProjectParameter State { get; } = new ProjectParameter("9f1d04a7-a916-495f-8372-02e28d2e8cff", "State", ParameterType.Text);
        public ProjectParameter OldX { get; } = new ProjectParameter("10c80245-6e09-45eb-a0f6-4f624929761e", "Old X", ParameterType.Number);
        public ProjectParameter OldY { get; } = new ProjectParameter("384b2316-13e5-4bbf-9638-6b5cc0812e75", "Old Y", ParameterType.Number);
        public ProjectParameter HeightBuilding { get; } = new ProjectParameter("38582539-fc82-4f4a-bbb6-2e4cd15672c4", "Height Building", ParameterType.Number);
        public ProjectParameter OldAltitude0Level { get; } = new ProjectParameter("23b10e29-b69e-4c34-aaa8-e315c48c3528", "Old Altitude 0 Level", ParameterType.Number);
        public ProjectParameter SiteArea { get; } = new ProjectParameter("a32d65f8-f8aa-4764-a0f6-1323c3b5a905", "Site Area", ParameterType.Number);
        public ProjectParameter ProjectName { get; } = new ProjectParameter("8c54d877-9023-48e2-96d3-ec28eb005696", "Project Name", ParameterType.Text);
        public ProjectParameter FileNumber { get; } = new ProjectParameter("03e2e5b5-863f-4439-9016-ca2d028b10e0", "File Number", ParameterType.Integer);
        public ProjectParameter CacheListTypicalLevels { get; } = new ProjectParameter("ac5661fc-5897-4dca-ad92-14039f2ef284", "List Typical Levels", ParameterType.Text, true);
        public ProjectParameter CacheNameFloor { get; } = new ProjectParameter("6b45e74a-9b44-4a65-866a-4b30a79f3b65", "Name Floor", ParameterType.Text, true);
        public ProjectParameter CacheNumberBuilding { get; } = new ProjectParameter("c321a579-e108-4f74-b3a9-d315b7931c4b", "Number Building", ParameterType.Text, true);
        public ProjectParameter CacheFloorElevation { get; } = new ProjectParameter("c7c10b38-4fda-443a-a4e0-f87fe32600c4", "Floor Elevation", ParameterType.Text, true);
        public ProjectParameter CacheIsUnderground { get; } = new ProjectParameter("c8c60681-df1f-4062-ae76-2e7a7f834923", "Is Underground", ParameterType.Text, true);
        public ProjectParameter CacheNameBuilding { get; } = new ProjectParameter("0955ee6e-60cb-481c-be79-d3cbd2dc9233", "Name Building", ParameterType.Text, true);
        public ProjectParameter CacheNumberLevel { get; } = new ProjectParameter("1130b263-62df-466a-a10a-af05d567176e", "Number Level", ParameterType.Text, true);
        public ProjectParameter CacheAltitude0Level { get; } = new ProjectParameter("e5f5542d-5e0e-4c6e-8706-df37dc68150f", "Altitude 0 Level", ParameterType.Text, true);
        public ProjectParameter CacheX { get; } = new ProjectParameter("672c109c-8081-48bb-afa2-cd15d798bdac", "X", ParameterType.Text, true);
        public ProjectParameter CacheY { get; } = new ProjectParameter("dec5ffa0-478c-4af2-999d-b55abb0ea919", "Y", ParameterType.Text, true);
    }
}
