/*
 * Builds connector metadata by reflection over two types. Public methods of the connector type
 * that carry MethodAttribute become action or event definitions and categories. The values of an
 * enum type become entity type definitions. Each public getter computes its array on first call
 * and caches it in a private field. Entity types depend on actions: an enum value whose
 * EntityTypeAttribute names a create action gets properties copied from that action's parameters,
 * so GetEntityTypeDefinitions calls GetActions. Parameter CLR types are reduced to integer, float,
 * boolean or string, with string as the fallback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Veldedor.Optimus.Connector.Models;

namespace Veldedor.Optimus.Connector.ReflectionConnector
{
    public class ConnectorInspector
    {
        /// <summary>
        /// Type whose public methods are scanned for MethodAttribute; its FullName also serves as
        /// Id.
        /// </summary>
        private readonly Type _connectorType;
        /// <summary>
        /// Expected to be an enum whose values name entity types; a null or non-enum type yields no
        /// entity types.
        /// </summary>
        private readonly Type _objectTypes;

        public ConnectorInspector(Type connectorType, Type objectType)
        {
            _objectTypes = objectType;
            _connectorType = connectorType;
        }

        public string Id => _connectorType.FullName;
        /// <summary>
        /// Lazy caches: null until the matching getter first runs, after which the same array is
        /// returned on every call.
        /// </summary>
        private ActionDefinition[] _action;
        private EventDefinition[] _event;
        private CategoryDefinition[] _categoryDefinitions;
        private EntityTypeDefinition[] _objectTypesArray;

        /// <summary>
        /// Looks the enum member up by its ToString name and keeps the one declared on the enum
        /// type itself. A value with no named member, such as an out-of-range number or a flags
        /// combination like "A, B", finds nothing and throws InvalidOperationException. Returns
        /// null when the field lacks the attribute; inherited attributes are not searched.
        /// </summary>
        public T GetAttribute<T>(Enum enumValue)
            where T : Attribute
        {
            Type type = enumValue.GetType();
            MemberInfo[] memberInfo = type.GetMember(enumValue.ToString());
            MemberInfo member = memberInfo.FirstOrDefault(m => m.DeclaringType == type);
            Attribute attribute = Attribute.GetCustomAttribute(member ?? throw new InvalidOperationException(),
                typeof(T), false);
            return attribute as T;
        }

        public EntityTypeDefinition[] GetEntityTypeDefinitions()
        {
            if (_objectTypesArray == null)
            {
                // A null or non-enum type falls to the else branch and caches an empty array.
                if (_objectTypes?.IsEnum ?? false)
                {
                    Array objectType = _objectTypes?.GetEnumValues();

                    List<EntityTypeDefinition> entityTypeDefinitions = new List<EntityTypeDefinition>();

                    foreach (object o in objectType)
                    {
                        // The enum name is used as Id, Name and Description alike; without the
                        // attribute all six action and event ids stay null.
                        var name = _objectTypes.GetEnumName(o);
                        var attribute = GetAttribute<EntityTypeAttribute>((Enum) o);

                        var entityTypeDefinition = new EntityTypeDefinition
                        {
                            Id = name,
                            Name = name,
                            Description = name,
                            AddActionDefinitionId = attribute?.ActionToCreate,
                            DeleteActionDefinitionId = attribute?.ActionToDelete,
                            UpdateActionDefinitionId = attribute?.ActionToUpdate,
                            AddEventDefinitionId = attribute?.EventForCreate,
                            DeleteEventDefinitionId = attribute?.EventForDelete,
                            UpdateEventDefinitionId = attribute?.EventForUpdate
                        };

                        // Only the create action contributes properties; the update and delete ids
                        // are just recorded.
                        if (!string.IsNullOrEmpty(attribute?.ActionToCreate))
                        {
                            AddProperties(entityTypeDefinition, attribute?.ActionToCreate);
                        }

                        entityTypeDefinitions.Add(entityTypeDefinition);
                    }

                    _objectTypesArray = entityTypeDefinitions.ToArray();
                }
                else
                {
                    _objectTypesArray = new EntityTypeDefinition[0];
                }
            }

            return _objectTypesArray;
        }

        /// <summary>
        /// Matches the action by Id, which is the method name, so with overloads the first one from
        /// GetActions wins, and an unknown name adds nothing. A parameter is dropped if its Id is
        /// "Id" or its Name is "Name"; both hold the parameter name and the check is
        /// case-sensitive, so "id" is kept.
        /// </summary>
        private void AddProperties(EntityTypeDefinition entityTypeDefinition, string actionToCreate)
        {
            ActionDefinition actionDefinition = GetActions()
                .FirstOrDefault(x => x.Id == actionToCreate);

            if (actionDefinition != null)
            {
                List<ActionParameterDefinition> actionParameterDefinitions = actionDefinition.Parameters
                    .Where(x => x.Id != "Id" && x.Name != "Name").ToList();

                // When no parameter remains, Properties is left untouched and may still be null.
                if (actionParameterDefinitions.Any())
                {
                    // Appends rather than replaces, so properties already present are kept.
                    if (entityTypeDefinition.Properties == null)
                        entityTypeDefinition.Properties = new List<PropertyDefinition>();

                    entityTypeDefinition.Properties.AddRange(actionParameterDefinitions.Select(
                        x => new PropertyDefinition
                        {
                            Id = x.Id,
                            Name = x.Name,
                            DataType = GetPropertyType(x.DataType)
                        }));
                }
            }
        }

        /// <summary>
        /// Null, StringEnum and any other value not listed below all yield StringEnum.
        /// </summary>
        public PropertyDefinition.DataTypeEnum GetPropertyType(
            ActionParameterDefinition.DataTypeEnum? type)
        {
            if (type != null)
            {
                switch (type)
                {
                    case ActionParameterDefinition.DataTypeEnum.IntegerEnum:
                        return PropertyDefinition.DataTypeEnum.IntegerEnum;
                    case ActionParameterDefinition.DataTypeEnum.BooleanEnum:
                        return PropertyDefinition.DataTypeEnum.BooleanEnum;
                    case ActionParameterDefinition.DataTypeEnum.FloatEnum:
                        return PropertyDefinition.DataTypeEnum.FloatEnum;
                }
            }

            return PropertyDefinition.DataTypeEnum.StringEnum;
        }

        /// <summary>
        /// Collects the distinct non-null GroupType values from MethodAttribute on public methods,
        /// so two methods in one group give one category. Each type is instantiated through its
        /// public parameterless constructor, without which CreateInstance throws. An entry is null
        /// when the created object is not a CategoryDefinition.
        /// </summary>
        public CategoryDefinition[] GetCategoryDefinitions()
        {
            if (_categoryDefinitions == null)
            {
                _categoryDefinitions = _connectorType.GetMethods()
                    .Select(x => x.GetCustomAttribute<MethodAttribute>())
                    .Where(x => x?.GroupType != null)
                    .Select(x => x.GroupType)
                    .Distinct()
                    .Select(x => Activator.CreateInstance(x) as CategoryDefinition)
                    .ToArray();
            }

            return _categoryDefinitions;
        }

        /// <summary>
        /// Only methods whose MethodAttribute has IsAction true become actions. A plain
        /// MethodAttribute leaves IsAction false and EventAttribute forces it false, so an explicit
        /// IsAction = true is needed. Categories holds the Id of a fresh GroupType instance.
        /// </summary>
        public ActionDefinition[] GetActions()
        {
            if (_action == null)
            {
                _action = _connectorType.GetMethods()
                    .Where(x => x.GetCustomAttributes<MethodAttribute>().Any(y => y.IsAction))
                    .Select(x =>
                    {
                        var methodAttribute = x.GetCustomAttribute<MethodAttribute>();

                        return new ActionDefinition()
                        {
                            Id = x.Name,
                            Name = x.Name,
                            Description = x.GetCustomAttribute<DescriptionAttribute>()?.Description,
                            Categories = new List<string>()
                            {
                                (Activator.CreateInstance(methodAttribute.GroupType) as CategoryDefinition)?.Id
                            },
                            Parameters = GetActionParameters(x)
                        };
                    })
                    .ToArray();
            }

            return _action;
        }

        /// <summary>
        /// Maps parameters in declaration order. IsPrimary stays null, not false, without
        /// LinkToObjectTypeAttribute, and IsRequired is true only when ParamRequiredAttribute is
        /// present.
        /// </summary>
        private List<ActionParameterDefinition> GetActionParameters(MethodInfo methodInfo)
        {
            return methodInfo.GetParameters().Select(x =>
            {
                var linkAttribute = x.GetCustomAttribute<LinkToObjectTypeAttribute>();
                var requiredAttribute = x.GetCustomAttribute<ParamRequiredAttribute>();

                return new ActionParameterDefinition
                {
                    Id = x.Name,
                    Name = x.Name,
                    DataType = GetActionDataType(x.ParameterType),
                    IsPrimary = linkAttribute?.Primary,
                    RelatedEntityTypeId = linkAttribute?.ObjectTypeName,
                    IsRequired = requiredAttribute != null
                };
            }).ToList();
        }

        /// <summary>
        /// Nullable is unwrapped first, so long? maps like long. Types not listed, for example
        /// decimal, byte, ulong, string or DateTime, become StringEnum.
        /// </summary>
        private ActionParameterDefinition.DataTypeEnum GetActionDataType(Type parameterType)
        {
            Type nullableType = Nullable.GetUnderlyingType(parameterType);
            if (nullableType != null) parameterType = nullableType;

            if (parameterType == typeof(int) || parameterType == typeof(short) || parameterType == typeof(ushort) ||
                parameterType == typeof(uint) || parameterType == typeof(long))
                return ActionParameterDefinition.DataTypeEnum.IntegerEnum;
            return parameterType == typeof(float) || parameterType == typeof(double)
                ? ActionParameterDefinition.DataTypeEnum.FloatEnum
                : parameterType == typeof(bool)
                    ? ActionParameterDefinition.DataTypeEnum.BooleanEnum
                    : ActionParameterDefinition.DataTypeEnum.StringEnum;
        }

        /// <summary>
        /// Like GetActionDataType, this unwraps Nullable, so an int? event parameter maps to
        /// IntegerEnum.
        /// </summary>
        private EventParameterDefinition.DataTypeEnum GetEventDataType(Type parameterType)
        {
            Type nullableType = Nullable.GetUnderlyingType(parameterType);
            if (nullableType != null) parameterType = nullableType;

            if (parameterType == typeof(int) || parameterType == typeof(short) || parameterType == typeof(ushort) ||
                parameterType == typeof(uint) || parameterType == typeof(long))
                return EventParameterDefinition.DataTypeEnum.IntegerEnum;
            return parameterType == typeof(float) || parameterType == typeof(double)
                ? EventParameterDefinition.DataTypeEnum.FloatEnum
                : parameterType == typeof(bool)
                    ? EventParameterDefinition.DataTypeEnum.BooleanEnum
                    : EventParameterDefinition.DataTypeEnum.StringEnum;
        }

        /// <summary>
        /// Mirrors GetActions for methods whose MethodAttribute has IsAction false, covering
        /// EventAttribute and any MethodAttribute left at its default.
        /// </summary>
        public EventDefinition[] GetEvents()
        {
            if (_event == null)
            {
                _event = _connectorType.GetMethods()
                    .Where(x => x.GetCustomAttributes<MethodAttribute>().Any(y => !y.IsAction))
                    .Select(x =>
                    {
                        var methodAttribute = x.GetCustomAttribute<MethodAttribute>();

                        return new EventDefinition()
                        {
                            Id = x.Name,
                            Name = x.Name,
                            Description = x.GetCustomAttribute<DescriptionAttribute>()?.Description,
                            Categories = new List<string>()
                            {
                                (Activator.CreateInstance(methodAttribute.GroupType) as CategoryDefinition)?.Id
                            },
                            Parameters = GetEventParameters(x)
                        };
                    })
                    .ToArray();
            }

            return _event;
        }

        /// <summary>
        /// Same mapping as GetActionParameters, except that events carry no IsRequired flag, so
        /// ParamRequiredAttribute is ignored.
        /// </summary>
        private List<EventParameterDefinition> GetEventParameters(MethodInfo methodInfo)
        {
            return methodInfo.GetParameters().Select(x =>
            {
                var linkAttribute = x.GetCustomAttribute<LinkToObjectTypeAttribute>();

                return new EventParameterDefinition
                {
                    Id = x.Name,
                    Name = x.Name,
                    DataType = GetEventDataType(x.ParameterType),
                    IsPrimary = linkAttribute?.Primary,
                    RelatedEntityTypeId = linkAttribute?.ObjectTypeName
                };
            }).ToList();
        }
    }
}
