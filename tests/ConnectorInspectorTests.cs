/*
 * Checks that ConnectorInspector builds every definition from attributes. The inputs are a plain
 * class with one attributed action and one attributed event, a category type, and an entity-type
 * enum with one attributed member and one bare member. NotInspected has no attribute, and the
 * Single calls confirm it is left out.
 */
using System.ComponentModel;
using System.Linq;
using Veldedor.Optimus.Connector.Models;
using Veldedor.Optimus.Connector.ReflectionConnector;
using Xunit;

namespace Veldedor.Optimus.Connector.Tests
{
    public class ConnectorInspectorTests
    {
        public class ItemsCategory : CategoryDefinition
        {
            public ItemsCategory()
            {
                Id = "Items";
            }
        }

        public enum ItemTypes
        {
            /// <summary>
            /// The assertions below show the third argument becoming AddActionDefinitionId and the
            /// sixth becoming AddEventDefinitionId.
            /// </summary>
            [EntityType(null, null, nameof(InspectedConnector.AddItem), null, null, nameof(InspectedConnector.ItemAdded))]
            Item,
            /// <summary>
            /// Has no EntityType attribute, yet is still listed, with a null add action and null
            /// properties.
            /// </summary>
            Other
        }

        public class InspectedConnector
        {
            [Action(typeof(ItemsCategory))]
            [Description("Adds an item")]
            public void AddItem([ParamRequired] string Name, int? Count, double Weight, bool Active, decimal Price)
            {
            }

            [Event(typeof(ItemsCategory))]
            public void ItemAdded([LinkToObjectType(nameof(ItemTypes.Item), true)] string name, int? count)
            {
            }

            public void NotInspected()
            {
            }
        }

        [Fact]
        public void DefinitionsComeFromTheAttributes()
        {
            var inspector = new ConnectorInspector(typeof(InspectedConnector), typeof(ItemTypes));

            var action = inspector.GetActions().Single();
            Assert.Equal("Adds an item", action.Description);
            Assert.Equal("Items", action.Categories.Single());
            // decimal maps to StringEnum, not FloatEnum, and int? maps to IntegerEnum.
            Assert.Equal(new ActionParameterDefinition.DataTypeEnum?[]
            {
                ActionParameterDefinition.DataTypeEnum.StringEnum, ActionParameterDefinition.DataTypeEnum.IntegerEnum,
                ActionParameterDefinition.DataTypeEnum.FloatEnum, ActionParameterDefinition.DataTypeEnum.BooleanEnum,
                ActionParameterDefinition.DataTypeEnum.StringEnum
            }, action.Parameters.Select(p => p.DataType));
            // Only the ParamRequired parameter gives true. The others give false, not null.
            Assert.Equal(new bool?[] { true, false, false, false, false }, action.Parameters.Select(p => p.IsRequired));

            var itemAdded = inspector.GetEvents().Single();
            Assert.Equal("ItemAdded", itemAdded.Id);
            // LinkToObjectType with true sets IsPrimary and links the parameter to Item.
            Assert.Equal(true, itemAdded.Parameters[0].IsPrimary);
            Assert.Equal("Item", itemAdded.Parameters[0].RelatedEntityTypeId);
            Assert.Equal(EventParameterDefinition.DataTypeEnum.IntegerEnum, itemAdded.Parameters[1].DataType);

            Assert.Equal("Items", inspector.GetCategoryDefinitions().Single().Id);

            var types = inspector.GetEntityTypeDefinitions();
            Assert.Equal(new[] { "Item", "Other" }, types.Select(t => t.Id));
            Assert.Equal("AddItem", types[0].AddActionDefinitionId);
            Assert.Equal("ItemAdded", types[0].AddEventDefinitionId);
            // The properties are the add action's parameters without Name.
            Assert.Equal(new[] { "Count", "Weight", "Active", "Price" }, types[0].Properties.Select(p => p.Id));
            Assert.Equal(PropertyDefinition.DataTypeEnum.FloatEnum, types[0].Properties[1].DataType);
            Assert.Null(types[1].AddActionDefinitionId);
            Assert.Null(types[1].Properties);
        }
    }
}
