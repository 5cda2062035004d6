/*
 * Maps objects to a requested type with AutoMapper without prior setup. MapTo and MapToList fetch
 * a mapper cached for each pair of runtime source type and target type. On the first use of a
 * pair, GetMapper builds a configuration through CreateMaps, which registers the pair and walks
 * the same-named properties. It adds maps for nested custom classes and for the element types of
 * collections, using IsComplexType and GetElementType to choose them. Later calls for the same
 * pair reuse the cached mapper.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AutoMapper;

namespace VELRINIX.Infrastructure.Common.AutoMapper
{
    /// <summary>
    /// 对象映射扩展（基于 AutoMapper）
    /// 不需要事先配置：第一次映射某对类型时自动为它们创建映射，并为同名属性中的嵌套对象、对象集合的元素类型一并创建映射，
    /// 所以界面模型（含嵌套模型、模型列表）可以直接映射为 DTO，同类型映射得到一份深拷贝
    /// </summary>
    public static class AutoMapperExtensions
    {
        /// <summary>
        /// The key uses the runtime source type, so an instance of a subclass gets its own mapper.
        /// </summary>
        private static readonly ConcurrentDictionary<Tuple<Type, Type>, IMapper> Mappers = new ConcurrentDictionary<Tuple<Type, Type>, IMapper>();

        /// <summary>
        /// 把对象映射为 TDestination 类型的新对象（按同名属性复制）；source 为 null 时返回 default
        /// </summary>
        public static TDestination MapTo<TDestination>(this object source)
        {
            if (source == null)
            {
                return default(TDestination);
            }
            // Mapping follows the runtime type, so properties declared only on a subclass are
            // copied too.
            Type sourceType = source.GetType();
            Type destinationType = typeof(TDestination);
            return (TDestination)GetMapper(sourceType, destinationType).Map(source, sourceType, destinationType);
        }

        /// <summary>
        /// 把集合中的每个元素映射为 TDestination，得到新的列表；source 为 null 时返回空列表，null 元素映射为 default
        /// </summary>
        public static List<TDestination> MapToList<TDestination>(this IEnumerable source)
        {
            var result = new List<TDestination>();
            if (source == null)
            {
                return result;
            }
            foreach (object item in source)
            {
                result.Add(item.MapTo<TDestination>());
            }
            return result;
        }

        private static IMapper GetMapper(Type sourceType, Type destinationType)
        {
            // When two threads miss at once, GetOrAdd may run this factory twice; only one mapper
            // is stored and the other is discarded.
            return Mappers.GetOrAdd(Tuple.Create(sourceType, destinationType), key =>
            {
                var configuration = new MapperConfiguration(expression =>
                {
                    CreateMaps(expression, key.Item1, key.Item2, new HashSet<Tuple<Type, Type>>());
                });
                return configuration.CreateMapper();
            });
        }

        /// <summary>
        /// 为一对类型创建映射，并递归为同名属性中的嵌套对象类型、集合元素类型创建映射
        /// </summary>
        private static void CreateMaps(IMapperConfigurationExpression expression, Type sourceType, Type destinationType, HashSet<Tuple<Type, Type>> created)
        {
            // Add returns false for a pair already registered in this configuration, which stops
            // recursion through self-referencing or cyclic types.
            if (!created.Add(Tuple.Create(sourceType, destinationType)))
            {
                return;
            }
            expression.CreateMap(sourceType, destinationType);

            // Names match case-insensitively, so Name pairs with name. If two source properties
            // differ only by case, the first one reflected wins. Indexers and write-only
            // properties are left out.
            Dictionary<string, PropertyInfo> sourceProperties = sourceType
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .GroupBy(p => p.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

            foreach (PropertyInfo destinationProperty in destinationType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (destinationProperty.GetIndexParameters().Length != 0
                    || !sourceProperties.TryGetValue(destinationProperty.Name, out PropertyInfo sourceProperty))
                {
                    continue;
                }
                Type sourceMemberType = sourceProperty.PropertyType;
                Type destinationMemberType = destinationProperty.PropertyType;
                // Both sides must be custom classes; for example, a string source with a class
                // target registers nothing.
                if (IsComplexType(sourceMemberType) && IsComplexType(destinationMemberType))
                {
                    CreateMaps(expression, sourceMemberType, destinationMemberType, created);
                    continue;
                }
                // For example, List<A> to B[] registers A to B, while List<int> registers nothing
                // because int is not a class.
                Type sourceElementType = GetElementType(sourceMemberType);
                Type destinationElementType = GetElementType(destinationMemberType);
                if (sourceElementType != null && destinationElementType != null
                    && IsComplexType(sourceElementType) && IsComplexType(destinationElementType))
                {
                    CreateMaps(expression, sourceElementType, destinationElementType, created);
                }
            }
        }

        /// <summary>
        /// 是否为需要按属性映射的自定义类（排除字符串、集合、接口、抽象类以及 .NET 自带类型）
        /// </summary>
        private static bool IsComplexType(Type type)
        {
            if (!type.IsClass || type.IsAbstract || type == typeof(string) || type.IsArray || typeof(IEnumerable).IsAssignableFrom(type))
            {
                return false;
            }
            // A null namespace counts as custom. For example, System.Uri is excluded by its
            // prefix.
            string typeNamespace = type.Namespace ?? string.Empty;
            return !(typeNamespace == "System" || typeNamespace.StartsWith("System.", StringComparison.Ordinal)
                || typeNamespace == "Microsoft" || typeNamespace.StartsWith("Microsoft.", StringComparison.Ordinal)
                || typeNamespace.StartsWith("MS.", StringComparison.Ordinal));
        }

        /// <summary>
        /// 集合类型的元素类型；不是集合（或是字符串）时返回 null
        /// </summary>
        private static Type GetElementType(Type type)
        {
            if (type == typeof(string))
            {
                return null;
            }
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            // GetInterfaces on IEnumerable<T> does not list the type itself, so that case is
            // handled here.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                return type.GetGenericArguments()[0];
            }
            // For a dictionary, this finds KeyValuePair, a struct, so IsComplexType later rejects
            // it and no element map is made.
            Type enumerable = type.GetInterfaces()
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0];
        }
    }
}
