/*
 * Read-side controller over HTTPS under /Connector/1.0.0 that serves action, category, entity type
 * and event definitions, plus an entity search and a single-entity lookup. Each endpoint passes
 * straight through to the connection context's IFromOptimusCom side and returns the result as the
 * body with status 200. Failures follow one pattern: an HttpException yields its own status code,
 * and any other exception yields 500. Both error bodies carry the message in Tag plus an empty
 * Data list, unlike ActionsApiController, whose error bodies set only Tag.
 */
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Authorization;
using Veldedor.Optimus.Connector.Models;
using Veldedor.Optimus.Connector.Exceptions;
using Veldedor.Optimus.Connector.OptimusConnection;
using System;
using System.Collections.Generic;

namespace Veldedor.Optimus.Connector.Controllers
{ 
    public class ResourcesApiController : Controller
    {
        private readonly IFromOptimusCom _commChannel;

        public ResourcesApiController(IOptimusConnectionContext connectionContext)
        {
            // Same injection as ActionsApiController: this assignment compiles only because the
            // context type implements IFromOptimusCom.
            _commChannel = connectionContext;
        }

        /// <response code="200">OK</response>
        [RequireHttps]
        [HttpGet]
        [Route("/Connector/1.0.0/ActionDefinitions")]
        public virtual IActionResult Actiondefinition()
        {
            try
            {
                // An ObjectResult with no status code lets the framework send 200 with the
                // formatted result.
                return new ObjectResult(_commChannel.GetActionDefinitions());
            }
           
            catch (HttpException httpEx)
            {
                // Data is set to an empty list rather than left unset, so every error from this
                // controller has the same body shape.
                return StatusCode(httpEx.HttpErrorCode, new Response { Tag = httpEx.Message, Data = new List<string>() });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new Response { Tag = ex.Message, Data = new List<string>() });
            }
        }

        /// <response code="200">OK</response>
        [RequireHttps]
        [HttpGet]
        [Route("/Connector/1.0.0/CategoryDefinitions")]
        public virtual IActionResult Categorydefinition()
        {
            try
            {
                return new ObjectResult(_commChannel.GetCategoryDefinitions());
            }

            catch (HttpException httpEx)
            {
                return StatusCode(httpEx.HttpErrorCode, new Response { Tag = httpEx.Message, Data = new List<string>() });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new Response { Tag = ex.Message, Data = new List<string>() });
            }
        }

        /// <response code="200">OK</response>
        [RequireHttps]
        [HttpPost]
        [Route("/Connector/1.0.0/Entities")]
        public virtual IActionResult Entity([FromBody]EntitySearchCriteria entitySearchCriteria)
        {
            try
            {
                // The criteria are bound from the JSON request body, which makes this the only
                // POST route in this controller.
                return new ObjectResult(_commChannel.GetEntities(entitySearchCriteria));
            }
          
            catch (HttpException httpEx)
            {
                return StatusCode(httpEx.HttpErrorCode, new Response { Tag = httpEx.Message, Data = new List<string>() });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new Response { Tag = ex.Message, Data = new List<string>() });
            }
        }

        /// <response code="200">OK</response>
        [RequireHttps]
        [HttpGet]
        [Route("/Connector/1.0.0/Entities/{entityTypeId}/{entityId}")]
        public virtual IActionResult EntityDetail([FromRoute][Required]string entityTypeId, [FromRoute][Required]string entityId)
        {
            try
            {
                // Both route segments are required, and the type id and entity id are passed
                // through unchanged.
                return new ObjectResult(_commChannel.GetEntity(entityTypeId, entityId));
            }
          
            catch (HttpException httpEx)
            {
                return StatusCode(httpEx.HttpErrorCode, new Response { Tag = httpEx.Message, Data = new List<string>() });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new Response { Tag = ex.Message, Data = new List<string>() });
            }
        }

        /// <response code="200">OK</response>
        [RequireHttps]
        [HttpGet]
        [Route("/Connector/1.0.0/EntityTypeDefinitions")]
        public virtual IActionResult Entitytypedefinition()
        {
            try
            {
                return new ObjectResult(_commChannel.GetEntityTypeDefinitions());
            }
          
            catch (HttpException httpEx)
            {
                return StatusCode(httpEx.HttpErrorCode, new Response { Tag = httpEx.Message, Data = new List<string>() });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new Response { Tag = ex.Message, Data = new List<string>() });
            }
        }

        /// <response code="200">OK</response>
        [RequireHttps]
        [HttpGet]
        [Route("/Connector/1.0.0/EventDefinitions")]
        public virtual IActionResult Eventdefinition()
        {
            try
            {
                return new ObjectResult(_commChannel.GetEventDefinitions());
            }
            catch (HttpException httpEx)
            {
                return StatusCode(httpEx.HttpErrorCode, new Response { Tag = httpEx.Message, Data = new List<string>() });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new Response { Tag = ex.Message, Data = new List<string>() });
            }
        }
    }
}
